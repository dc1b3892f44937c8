using System;
using System.Drawing;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.DragDrop
{
    /// <summary>
    /// Represents event arguments for drag-'n-drop operation.
    /// </summary>
    public class DropEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DropEventArgs"/> class.
        /// </summary>
        /// <param name="dropTarget">Cell associated with target of drag-'n-drop operation.</param>
        public DropEventArgs(Point dropTarget)
        {
            // IsValidDropTarget starts false, so a drop counts as invalid until a handler sets it.
            DropTarget = dropTarget;
        }

        /// <summary>
        /// Cell associated with target of drag-'n-drop operation.
        /// </summary>
        public Point DropTarget { get; private set; }

        /// <summary>
        /// Indicates whether drop target is valid.
        /// </summary>
        public bool IsValidDropTarget { get; set; }
    }
}
