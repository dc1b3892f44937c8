/*
 * Shows a dialog for column visibility. The bool result and the VisibilityData property give the
 * outcome.
 */
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ColumnsVisibility
{
    public interface IHideColumnsDialog
    {
        bool ShowDialog(IEnumerable<VisibilityData> visibilityData);

        IEnumerable<VisibilityData> VisibilityData { get; }
    }
}
