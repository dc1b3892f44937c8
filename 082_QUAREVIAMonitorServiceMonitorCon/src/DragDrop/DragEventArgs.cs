using QUAREVIA.Framework.Core.Utility;
using System.ComponentModel;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.DragDrop
{
    /// <summary>
    /// Represents event arguments for drag-'n-drop operation.
    /// </summary>
    public sealed class DragEventArgs<TColumn, TRow> : CancelEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DragEventArgs{TColumn, TRow}"/> class.
        /// </summary>
        /// <param name="dragSource">Cell associated with source of drag-'n-drop operation.</param>
        public DragEventArgs(GridPositionInfo<TColumn, TRow> dragSource)
        {
            // A source is required. As a CancelEventArgs, a handler can set Cancel to ask for the
            // drag to be cancelled.
            DragSource = QUAREVIAUtils.EnsureArgumentNotNull(dragSource, "dragSource");
        }

        /// <summary>
        /// Cell associated with source of drag-'n-drop operation.
        /// </summary>
        public GridPositionInfo<TColumn, TRow> DragSource { get; private set; }
    }
}
