// Stand-in for the native host application (not part of this code and not rebuilt): the host's side
// of an instrument monitor window (IInstrumentMonitorAx, with IMonitorAx and its callback).

using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's side of an instrument monitor. It hands the monitor its callback before the
    /// window is initialized (a tabbed monitor hands it on to each tab) and answers the monitor's
    /// calls.
    /// </summary>
    public sealed class InstrumentMonitorHostSide : IMonitorAxCallback, IDisposable
    {
        private IMonitorAx _monitor;

        /// <summary>
        /// Connects to <paramref name="monitor"/>.
        /// </summary>
        public InstrumentMonitorHostSide(IMonitorAx monitor)
        {
            _monitor = QUAREVIAUtils.EnsureArgumentNotNull(monitor, "monitor");
            _monitor.SetCallback(this);
        }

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
            Log.Info("[InstrumentMonitorHostSide.OnColumnSelectionChanged] The monitor's selected column changed.");
        }

        /// <inheritdoc />
        public void VisualParametersContextChanged(bool isVisualParametersContextSelected)
        {
            Log.Info("[InstrumentMonitorHostSide.VisualParametersContextChanged] Visual parameters context selected: {0}.", isVisualParametersContextSelected);
        }

        /// <inheritdoc />
        public void ShowPortfolioDialog()
        {
            Log.Warn("[InstrumentMonitorHostSide.ShowPortfolioDialog] The stand-in has no portfolio dialog.");
        }

        /// <summary>
        /// Takes the callback back from the monitor.
        /// </summary>
        public void Dispose()
        {
            if (_monitor != null)
            {
                _monitor.ResetCallback();
                _monitor = null;
            }
        }
    }
}
