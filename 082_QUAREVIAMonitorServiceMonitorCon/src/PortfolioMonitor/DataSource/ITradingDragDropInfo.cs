/*
 * Carries the state of a drag and drop from one portfolio monitor cell to another, with the
 * caption, text, icon and visibility flags the view uses while dragging.
 */
using System.Drawing;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    public interface ITradingDragDropInfo
    {
        IPortfolioMonitorCell SourceCell { get; }

        IPortfolioMonitorCell TargetCell { get; }

        bool IsEmpty { get; }

        /// <summary>
        /// Settable, so consumers can both mark and clear this drag state.
        /// </summary>
        bool IsDirty { get; set; }

        string Caption { get; }

        string Text { get; }

        Image Icon { get; }

        bool IsDragWindowVisible { get; }

        bool IsCrossMarkerVisible { get; }
    }
}
