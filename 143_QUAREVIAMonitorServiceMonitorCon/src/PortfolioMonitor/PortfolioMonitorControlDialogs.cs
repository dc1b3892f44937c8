using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.Service.Resources;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    /// <summary>
    /// Collection of dialogs for Portfolio monitor
    /// </summary>
    internal sealed class PortfolioMonitorControlDialogs
    {
        private readonly IPortfolioMonitorControl _portfolioMonitorControl;

        /// <summary>
        /// Standard ctor
        /// </summary>
        /// <param name="portfolioMonitorControl">link to control</param>
        public PortfolioMonitorControlDialogs(IPortfolioMonitorControl portfolioMonitorControl)
        {
            _portfolioMonitorControl = QUAREVIAUtils.EnsureArgumentNotNull(portfolioMonitorControl, "portfolioMonitorControl");
        }

        /// <summary>
        /// Dialog to process confirmation about adding charts, when # charts > limit
        /// </summary>
        /// <returns>true - confirmed</returns>
        public bool ConfirmAddNewChartsDialog()
        {
            return _portfolioMonitorControl.Confirm(Resource.TooManyChartsWarning, Resource.TooManyChartsWarningCaption);
        }

        /// <summary>
        /// Dialog to process confirmation about adding contracts, when # contracts > limit
        /// </summary>
        /// <returns>true - confirmed</returns>
        public bool ConfirmAddNewContractsDialog()
        {
            return _portfolioMonitorControl.Confirm(Resource.TooManyContractsWarning, 
                Resource.TooManyContractsWarningCaption);
        }
    }
}
