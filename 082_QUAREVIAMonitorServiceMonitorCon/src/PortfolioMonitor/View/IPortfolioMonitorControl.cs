using System;

using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.UI.DirectX;
using QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest;

using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.VisualParametersContract;

using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ColumnsVisibility;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View
{
    /// <summary>
    /// Portfolio monitor control: hosts the grid and watch list and is archive serializable.
    /// Initialize must be called before use.
    /// </summary>
    public interface IPortfolioMonitorControl : IMonitorControl, IArchiveSerializable
    {
        /// <summary>
        /// Grid part of the control.
        /// </summary>
        IGridControl GridControl { get; }

        IWatchListControl WatchListControl { get; }

        /// <summary>
        /// This event is raised when the user requests to add a default chart.
        /// </summary>
        event EventHandler<EventArgs> AddDefaultChartRequested;

        /// <summary>
        /// This event is raised when the user requests to add a study with the default indicator.
        /// </summary>
        event EventHandler<EventArgs> AddDefaultStudyRequested;

        /// <summary>
        /// This event is raised when row headers column visibility raised.
        /// </summary>
        event EventHandler<EventArgs> RowHeadersColumnVisibleStateToggleRequested;

        /// <summary>
        /// Expands watch list panel if it is collapsed.
        /// </summary>
        void ExpandWatchListPanel();

        /// <summary>
        /// Initializes portfolio monitor control.
        /// </summary>
        void Initialize(IPortfolioMonitorDataSource dataSource, IMetadataProvider metadataProvider, IOrderTooltipManager orderTooltipManager,
                        IVisualTradingNotificationsManager visualTradingNotificationsManager,
                        IVisualColumnNotificationsManager visualColumnNotificationsManager, IDataflowTracker dataflowTracker, IDirectXEngineManager directXEngineManager,
                        ISymbolAutosuggestProvider symbolAutosuggestProvider, IOrderGraphics orderGraphics);

        /// <summary>
        /// Creates "Hide columns" dialog
        /// </summary>
        IHideColumnsDialog CreateHideColumnsDialog();

        /// <summary>
        /// Displays message "Reset to the default chart for historical symbol"
        /// </summary>
        void ShowResetChartToDefaultOnUpgradeMessage();

        /// <summary>
        /// Displays metrics to the user.
        /// </summary>
        /// <param name="metricsData">Information about metrics</param>
        void DisplayMetrics(MetricsData metricsData);

        /// <summary>
        /// Displays message for user. Used when user tries to add indicators to the portfolio monitor.
        /// Informs user that there are no charts and proposes to add them.
        /// </summary>
        void DisplayNoChartsOnAddingStudyMessage();

        /// <summary>
        /// Displays message for user. Used when user tries to add contition to the portfolio monitor.
        /// Informs user that there are no charts and proposes to add them.
        /// </summary>
        void DisplayNoChartsOnAddingConditionMessage();

        /// <summary>
        /// Displays message for user. Used when user tries to add chart to the portfolio monitor.
        /// Informs user that there are no indicators in workspace and proposes to add them.
        /// </summary>
        void DisplayNoStudiesOnAddingChartMessage();
    }
}
