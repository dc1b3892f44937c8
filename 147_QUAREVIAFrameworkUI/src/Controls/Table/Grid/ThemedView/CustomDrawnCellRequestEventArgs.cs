using System;
using DevExpress.XtraGrid.Views.Base;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>
    /// Asks whether a cell is drawn by the view's owner (true) or by the cell's editor.
    /// </summary>
    public class CustomDrawnCellRequestEventArgs : EventArgs
    {
        /// <summary>Creates the request for <paramref name="cell"/>.</summary>
        public CustomDrawnCellRequestEventArgs(GridCell cell)
        {
            Cell = cell;
        }

        /// <summary>The cell: its row handle and column.</summary>
        public GridCell Cell { get; }

        /// <summary>Whether the cell is drawn by the owner instead of its editor.</summary>
        public bool IsCustomDrawn { get; set; }
    }
}
