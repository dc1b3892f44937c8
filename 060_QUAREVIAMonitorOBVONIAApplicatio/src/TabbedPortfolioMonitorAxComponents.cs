#pragma warning disable 1591

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
    using QUAREVIA.Framework.Service.EnablementsContract;
    using QUAREVIA.Market.Service.ColumnManagerContract;

    /// <summary>
    /// Bundle of Monitor Ax Control components for <see cref="TabbedPortfolioMonitorAx"/>.
    /// </summary>
    internal sealed class TabbedPortfolioMonitorAxComponents
    {
        /// <summary>
        /// Setters are private, so the bundle is fixed once built; the constructor stores its
        /// arguments without null checks, so a null component only shows up when a control uses it.
        /// </summary>
        public IDataflowTracker DataflowTracker { get; private set; }
        public IPortfolioMonitorColumnManager ColumnManager { get; private set; }

        /// <summary>
        /// Portfolio Monitor Enablement Manager.
        /// </summary>
        public IEnablementManager EnablementManager { get; private set; }

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="columnManager">Column manager.</param>
        /// <param name="enablementManager">Enablement manager.</param>
        /// <param name="dataflowTracker">Dataflow tracker.</param>
        public TabbedPortfolioMonitorAxComponents(IPortfolioMonitorColumnManager columnManager, IEnablementManager enablementManager, IDataflowTracker dataflowTracker)
        {
            // Assignment order does not matter; each argument maps to exactly one property.
            this.DataflowTracker = dataflowTracker;
            this.EnablementManager = enablementManager;
            this.ColumnManager = columnManager;
        }
    }
}
