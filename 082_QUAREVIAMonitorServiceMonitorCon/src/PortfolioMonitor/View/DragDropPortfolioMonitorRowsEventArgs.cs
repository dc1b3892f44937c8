using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View
{
    /// <summary>
    /// Stores event arguments for drag-n-drop event.
    /// </summary>
    public sealed class DragDropPortfolioMonitorRowsEventArgs : System.EventArgs
    {
        /// <summary>
        /// The anchor row for drop data.
        /// </summary>
        public readonly IPortfolioMonitorRow AnchorRow;

        /// <summary>
        /// The dragged rows.
        /// </summary>
        public readonly IEnumerable<IPortfolioMonitorRow> DraggedRows;

        /// <summary>
        /// Only the dragged rows are required; the anchor row may be null. The sequence is not
        /// copied here.
        /// </summary>
        public DragDropPortfolioMonitorRowsEventArgs(IPortfolioMonitorRow anchorRow, IEnumerable<IPortfolioMonitorRow> draggedRows)
        {
            AnchorRow = anchorRow;
            DraggedRows = QUAREVIAUtils.EnsureArgumentNotNull(draggedRows, "draggedRows");
        }
    }
}
