using System.ComponentModel;
using DevExpress.XtraGrid.Views.Base;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>An action about to start at a cell; a handler may cancel it.</summary>
    public class GridCellCancelEventArgs : CancelEventArgs
    {
        /// <summary>Creates the arguments for <paramref name="cell"/>.</summary>
        public GridCellCancelEventArgs(GridCell cell)
        {
            Cell = cell;
        }

        /// <summary>The cell: its row handle and column.</summary>
        public GridCell Cell { get; }
    }
}
