using System.Drawing;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.DragDrop
{
    /// <summary>
    /// Represents event arguments for drag-'n-drop operation.
    /// </summary>
    public sealed class ValidateDropEventArgs : DropEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidateDropEventArgs"/> class.
        /// </summary>
        /// <param name="dropTarget">Grid's position associated with target of drag-'n-drop operation.</param>
        /// <param name="prevDropTarget">Grid's position at previous drop.</param>
        public ValidateDropEventArgs(Point dropTarget, Point prevDropTarget)
          : base(dropTarget)
        {
            // Lets a handler compare the previous target with DropTarget. The inherited
            // IsValidDropTarget starts false again for each new instance.
            PrevDropTarget = prevDropTarget;
        }

        /// <summary>
        /// Grid's position at previous drop.
        /// </summary>
        public Point PrevDropTarget { get; private set; }
    }
}
