using System;

using DevExpress.XtraGrid.Views.Base;

namespace QUAREVIA.Framework.UI.DataSource
{
    /// <summary>
    /// Raised when the user starts dragging a grid cell: the handler decides whether the drag
    /// may start (<see cref="CanDrag"/>, false by default) and whether the drag window keeps
    /// following the cursor outside the grid view (<see cref="DisplayOutOfView"/>).
    /// </summary>
    public class DragCellEventArgs : EventArgs
    {
        public DragCellEventArgs(GridCell sourceCell)
        {
            SourceCell = sourceCell;
        }

        /// <summary>The cell being dragged.</summary>
        public GridCell SourceCell { get; private set; }

        /// <summary>Whether the drag may start.</summary>
        public bool CanDrag { get; set; }

        /// <summary>Whether the drag window is shown when the cursor leaves the view.</summary>
        public bool DisplayOutOfView { get; set; }
    }
}
