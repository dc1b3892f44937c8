// Stands in for the DevExpress grid: data of the event raised when a dragged header is dropped.
using System;
using DevExpress.XtraGrid.Dragging;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>A column or band header was dropped, or the drag was cancelled.</summary>
    public class DragObjectDropEventArgs : EventArgs
    {
        /// <summary>Creates the data for a dropped object.</summary>
        public DragObjectDropEventArgs(object dragObject, PositionInfo dropInfo, bool canceled)
        {
            DragObject = dragObject;
            DropInfo = dropInfo;
            Canceled = canceled;
        }

        /// <summary>The column or band dragged.</summary>
        public object DragObject { get; }

        /// <summary>Where it dropped.</summary>
        public PositionInfo DropInfo { get; }

        /// <summary>Whether the drag ended without a drop.</summary>
        public bool Canceled { get; }
    }

    /// <summary>Handles a drop on a view.</summary>
    public delegate void DragObjectDropEventHandler(object sender, DragObjectDropEventArgs e);
}
