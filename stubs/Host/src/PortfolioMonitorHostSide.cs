// Stand-in for the native host application (not part of this code and not rebuilt): the host's side
// of a portfolio monitor window (IPortfolioMonitorAx and IMonitorAx with their callbacks).

using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's side of a portfolio monitor. It hands the monitor its callbacks and its init
    /// context (the layout of a new monitor) before the window is shown, and answers the monitor's
    /// calls; the stand-in shows one window, so "all monitors" is this one.
    /// </summary>
    public sealed class PortfolioMonitorHostSide : IPortfolioMonitorAxCallback, IMonitorAxCallback, IDisposable
    {
        private IPortfolioMonitorAx _monitor;

        /// <summary>
        /// Connects to <paramref name="monitor"/>; a new monitor starts with <paramref name="layout"/>.
        /// </summary>
        public PortfolioMonitorHostSide(IPortfolioMonitorAx monitor, PortfolioMonitorLayoutAx layout)
        {
            _monitor = QUAREVIAUtils.EnsureArgumentNotNull(monitor, "monitor");
            _monitor.SetCallback(this);
            var monitorAx = _monitor as IMonitorAx;
            if (monitorAx != null)
            {
                monitorAx.SetCallback(this);
            }

            // Each monitor has an option context of its own (the options its label columns price with).
            _monitor.SetInitContext(new PortfolioMonitorAxInitContext(layout, Guid.NewGuid()));
        }

        #region IPortfolioMonitorAxCallback

        /// <inheritdoc />
        public void OnWatchListStateChanged()
        {
            Log.Info("[PortfolioMonitorHostSide.OnWatchListStateChanged] The monitor's watch list state changed.");
        }

        /// <inheritdoc />
        public void OnHasTradingColumnsChanged()
        {
            Log.Info("[PortfolioMonitorHostSide.OnHasTradingColumnsChanged] The monitor's trading columns changed.");
        }

        /// <inheritdoc />
        public void OnHasChartColumnsChanged()
        {
            Log.Info("[PortfolioMonitorHostSide.OnHasChartColumnsChanged] The monitor's chart columns changed.");
        }

        /// <inheritdoc />
        public void CenterPricesInAllMonitors()
        {
            if (_monitor != null)
            {
                _monitor.CenterPrices();
            }
        }

        /// <inheritdoc />
        public void OpenOptionPreferencesDialog()
        {
            Log.Warn("[PortfolioMonitorHostSide.OpenOptionPreferencesDialog] The stand-in has no option preferences dialog.");
        }

        /// <inheritdoc />
        public void OnWorkingOrdersForAllAccountsModeChanged()
        {
            Log.Info("[PortfolioMonitorHostSide.OnWorkingOrdersForAllAccountsModeChanged] The monitor's working orders mode changed.");
        }

        #endregion

        #region IMonitorAxCallback

        /// <summary>
        /// The stand-in keeps the host's default global recalculation settings.
        /// </summary>
        public RecalculationInfoAx GetGlobalRecalculationInfo()
        {
            return default(RecalculationInfoAx);
        }

        /// <inheritdoc />
        public void OnColumnSelectionChanged()
        {
            Log.Info("[PortfolioMonitorHostSide.OnColumnSelectionChanged] The monitor's selected column changed.");
        }

        /// <inheritdoc />
        public void VisualParametersContextChanged(bool isVisualParametersContextSelected)
        {
            Log.Info("[PortfolioMonitorHostSide.VisualParametersContextChanged] Visual parameters context selected: {0}.", isVisualParametersContextSelected);
        }

        /// <inheritdoc />
        public void ShowPortfolioDialog()
        {
            Log.Warn("[PortfolioMonitorHostSide.ShowPortfolioDialog] The stand-in has no portfolio dialog.");
        }

        #endregion

        /// <summary>
        /// Takes the callbacks back from the monitor.
        /// </summary>
        public void Dispose()
        {
            if (_monitor == null)
            {
                return;
            }

            var monitorAx = _monitor as IMonitorAx;
            if (monitorAx != null)
            {
                monitorAx.ResetCallback();
            }

            _monitor.ResetCallback();
            _monitor = null;
        }
    }
}
