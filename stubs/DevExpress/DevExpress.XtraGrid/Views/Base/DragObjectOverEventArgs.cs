// Stands in for the DevExpress grid: data of the event raised while a header is dragged over a view.
using System;
using DevExpress.XtraGrid.Dragging;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>A column or band header is dragged over the view; a handler may mark the drop position invalid.</summary>
    public class DragObjectOverEventArgs : EventArgs
    {
        /// <summary>Creates the data for a dragged object and where it would drop.</summary>
        public DragObjectOverEventArgs(object dragObject, PositionInfo dropInfo)
        {
            DragObject = dragObject;
            DropInfo = dropInfo;
        }

        /// <summary>The column or band dragged.</summary>
        public object DragObject { get; }

        /// <summary>Where it would drop.</summary>
        public PositionInfo DropInfo { get; }
    }

    /// <summary>Handles a drag over a view.</summary>
    public delegate void DragObjectOverEventHandler(object sender, DragObjectOverEventArgs e);
}
