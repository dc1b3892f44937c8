/*
 * Drives a portfolio monitor grid whose rows are symbols and whose columns are data labels,
 * trading entities, charts and studies, by joining the injected control to a symbol supervisor, an
 * analytics controller, a label controller, a trading controller and a data source manager. The
 * constructor checks its key dependencies and then builds its helpers in dependency order, and
 * most later helpers share the data source manager's DataSource or ColumnsFilterManager. The setup
 * methods start the analytics, label or trading controllers they need, add a symbol or a
 * portfolio, add default columns and then reorder or focus the grid. Chart and study edits count
 * charts or studies before and after the change and pass both counts to the message helpers. Quote
 * and high/low modes are passed on to the components that render prices.
 */
namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
  using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
  using QUAREVIA.Framework.Core.PortfolioContract;
  using QUAREVIA.Framework.Core.SystemMessageSenderContract;
  using QUAREVIA.Framework.Core.TimeContract;
  using QUAREVIA.Framework.Core.Utility;
  using QUAREVIA.Framework.Domain.Data;
  using QUAREVIA.Framework.Service.AoObjectsFactory;
  using QUAREVIA.Framework.Service.CdpClientContract;
  using QUAREVIA.Framework.Service.EnablementsContract;
  using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
  using QUAREVIA.Framework.Service.IniFileContract;
  using QUAREVIA.Framework.Service.RtdLinkBuilderContract;
  using QUAREVIA.Framework.Service.TradingContextManagerContract;
  using QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest;
  using QUAREVIA.Market.Domain.Data;
  using QUAREVIA.Market.Service.ColumnManagerContract;
  using QUAREVIA.Market.Service.ColumnManagerContract.Column;
  using QUAREVIA.Market.Service.LabelComponents;
  using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
  using QUAREVIA.Market.Service.StudyEngineContract;
  using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
  using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;
  using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
  using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
  using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
  using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;
  using QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider;
  using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
  using QUAREVIA.Market.Service.TradingComponentsContract.VolumeProvider;
  using QUAREVIA.Market.Service.VisualParametersContract;
  using QUAREVIA.Market.UI.Accessories;
  using QUAREVIA.Market.UI.StudyEngineUtility.ConditionImageProvider;
  using QUAREVIA.Monitor.Domain.Data;
  using QUAREVIA.Monitor.Domain.Data.Identifiers;
  using QUAREVIA.Monitor.Service.Components.PriceDisplayHintProvider;
  using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;
  using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
  using QUAREVIA.Monitor.Model.TradingSupervisorContract;
  using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;
  using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.Filters;
  using QUAREVIA.Monitor.Service.MonitorControllerContract;
  using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
  using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
  using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
  using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.InspectorView;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;

  internal sealed partial class PortfolioMonitorController : MonitorControllerBase, IPortfolioMonitorController
  {
    private const int CONFIRMATION_LIMIT_OF_CHART_VIEWS = 5;

    private const int SERIALIZATION_VERSION = 5;

    private const byte FACADE_MERGED_SERIALIZATION_VERSION = 2;

    private const string MONITOR_INI_SECTION_NAME = "Monitor";

    private const string METRICS_COLLECTION_INI_PARAMETER_NAME = "MetricsCollectionEnabled";

    private readonly PortfolioMonitorDataSourceManager _dataSourceManager;

    private readonly IPortfolioManager _portfolioManager;

    private readonly IPortfolioMonitorControl _portfolioMonitorControl;

    private readonly LaunchInfoProvider _launchInfoProvider;

    private readonly TitleProvider _titleProvider;

    /// <summary>
    /// Kept as a set, so a symbol id added more than once appears only once; it starts empty in the
    /// constructor.
    /// </summary>
    private readonly HashSet<SymbolId> _symbolCollectionPendingForResolveMap;

    private readonly IMonitorPerformanceNotifier _monitorPerformanceNotifier;

    private readonly VisualParametersContextHolder _visualParametersContextHolder;

    /// <summary>
    /// Not readonly, unlike most helpers, so this holder can be replaced after construction; it is
    /// created in the constructor from the watch list control and the data source manager.
    /// </summary>
    private FilteringParametersContextHolder _filteringParametersContextHolder;

    /// <summary>
    /// Starts with all four flags false in the constructor.
    /// </summary>
    private TradingPreferences _tradingPreferences;

    private readonly CopyingToClipboardManager _copyingToClipboardManager;

    private ResolutionSleepingManager _resolutionSleepingManager;

    private readonly PortfolioMonitorControlDialogs _controlDialogs;

    private readonly MetricsCollector _metricsCollector;

    /// <summary>
    /// Read once during construction and readonly, so the value is fixed for the life of the
    /// controller.
    /// </summary>
    private readonly bool _isMetricsCollectionEnabled;

    private readonly IIniFile _iniFile;

    private readonly PortfolioMonitorLayoutItemsCalculator _layoutItemsCalculator;

    private readonly PriceDisplayHintProvider _priceDisplayHintProvider;

    private readonly LabelController _labelController;

    private readonly TradingController _tradingController;

    private readonly DomDepthManager _domDepthManager;

    private readonly UserValueEntityManager _userValueEntityManager;

    private readonly ViewLauncher _viewLauncher;

    private readonly PortfolioMonitorAnalyticsController _portfolioMonitorAnalyticsController;

    private readonly ColumnCustomNameManager _columnCustomNameManager;

    private readonly IPortfolioMonitorColumnManager _columnManager;

    private readonly IVisualParametersManager _visualParametersManager;

    private readonly IMetadataProvider _visualParametersMetadataProvider;

    private readonly bool _isSpreadsheetTrader;

    private readonly AddedColumnNotificationsManager _addedColumnNotificationsManager;

    /// <summary>
    /// Starts at zero as a default field value; it pairs with the flag below.
    /// </summary>
    private int _refreshSuspendCount;

    private bool _isRefreshAfterResumeRequired;

    /// <summary>
    /// Forwards to the data source manager; the filtering holder reads that same manager, so it has
    /// to be refreshed whenever the value changes.
    /// </summary>
    public override bool AreIndicatorParametersShown
    {
      get
      {
        return this._dataSourceManager.AreIndicatorParametersShown;
      }

      set
      {
        // Returning on an unchanged value skips a model-structure rebuild that would change
        // nothing.
        if (this._dataSourceManager.AreIndicatorParametersShown == value)
        {
          return;
        }

        // The manager is updated before the refresh so that the rebuilt filtering model sees the
        // new setting; doing it the other way round would rebuild from the old value.
        this._dataSourceManager.AreIndicatorParametersShown = value;
        this._filteringParametersContextHolder.RefreshModelStructure();
      }
    }

    public override RawTitleData RawTitleData
    {
      get
      {
        return this._titleProvider.RawTitleData;
      }
    }

    /// <summary>
    /// Both context holders are exposed through the monitor interface type, so callers cannot reach
    /// the concrete holder types.
    /// </summary>
    public override IMonitorVisualParametersContextHolder VisualParametersContextHolder
    {
      get
      {
        return this._visualParametersContextHolder;
      }
    }

    public override IMonitorVisualParametersContextHolder FilteringParametersContextHolder
    {
      get
      {
        return this._filteringParametersContextHolder;
      }
    }

    /// <summary>
    /// Private, so instances come only from inside this class. Only part of the dependencies go to
    /// the base class; the rest feed the helpers built below.
    /// </summary>
    private PortfolioMonitorController(
      IPortfolioMonitorControl portfolioMonitorControl,
      IPortfolioManager portfolioManager,
      ICdpAdapter cdpAdapter,
      IRefreshingManager refreshingManager,
      IExpressionResolutionManager resolutionManager,
      IStudyFactory studyFactory,
      ISystemMessageSender systemMessageSender,
      IAoObjectsFactory aoFactory,
      IConditionImageProvider conditionImageProvider,
      ISynchronizeInvoke synchronizeInvoke,
      IMonitorPerformanceNotifier monitorPerformanceNotifier,
      ITimeZoneManager timeZoneManager,
      IOrdPosTrkAdapter ordPosTrkAdapter,
      ITradingStateProviderFactory tradingStateProviderFactory,
      IWorkingOrderProvider workingOrderProvider,
      IOrderGraphics orderGraphics,
      ITradingContextManager tradingContextManager,
      IVolumeProvider volumeProvider,
      IContractRootSettingsProvider contractRootSettingsProvider,
      IMarketDataProvider marketDataProvider,
      ITickSizeProvider tickSizeProvider,
      IPriceCalculatorFactory priceCalculatorFactory,
      IOrdPosTrkUtility ordPosTrkUtility,
      IRtdLinkBuilder rtdLinkBuilder,
      IIniFile iniFile,
      IPortfolioMonitorColumnManager columnManager,
      IDataflowTracker dataflowTracker,
      IVisualParametersManager visualParametersManager,
      ISymbolAutosuggestProvider symbolAutosuggestProvider,
      IAggregatingPositionProvider aggregatingPositionProvider,
      IEnablementProvider enablementProvider,
      IPortfolioMonitorMetricReporter metricReporter,
      long zallaBexDocumentId,
      Guid optionContextId,
      bool isSpreadsheetTrader)
      : base(
        portfolioMonitorControl,
        studyFactory,
        refreshingManager,
        enablementProvider,
        resolutionManager,
        dataflowTracker,
        synchronizeInvoke,
        symbolAutosuggestProvider,
        metricReporter,
        zallaBexDocumentId)
    {
      // Each assignment here throws if its argument is null, before any helper is built.
      this._portfolioManager = QUAREVIAUtils.EnsureArgumentNotNull(portfolioManager, nameof (portfolioManager));
      this._portfolioMonitorControl = QUAREVIAUtils.EnsureArgumentNotNull(portfolioMonitorControl, nameof (portfolioMonitorControl));
      this._monitorPerformanceNotifier = QUAREVIAUtils.EnsureArgumentNotNull(monitorPerformanceNotifier, nameof (monitorPerformanceNotifier));
      this._iniFile = QUAREVIAUtils.EnsureArgumentNotNull(iniFile, nameof (iniFile));
      this._columnManager = QUAREVIAUtils.EnsureArgumentNotNull(columnManager, nameof (columnManager));
      this._visualParametersManager = QUAREVIAUtils.EnsureArgumentNotNull(visualParametersManager, nameof (visualParametersManager));
      // This runs after the manager itself was checked on the line above, so reading its
      // MetadataProvider cannot dereference null; the provider is then checked in turn.
      this._visualParametersMetadataProvider = QUAREVIAUtils.EnsureArgumentNotNull(visualParametersManager.MetadataProvider, "visualParametersMetadataProvider");
      this._isSpreadsheetTrader = isSpreadsheetTrader;
      this._symbolCollectionPendingForResolveMap = new HashSet<SymbolId>();
      // Evaluated after the checked fields above are assigned, including the ini file.
      this._isMetricsCollectionEnabled = this.isMetricsCollectionEnabled();
      this._viewLauncher = new ViewLauncher(aoFactory);
      this._domDepthManager = new DomDepthManager();
      // Uses the columnManager parameter directly, which is safe because it was checked when the
      // field was assigned.
      this._userValueEntityManager = new UserValueEntityManager(columnManager.ColumnMetaDataProvider, metricReporter);
      this._portfolioMonitorAnalyticsController = new PortfolioMonitorAnalyticsController(aoFactory, studyFactory, this.SymbolSupervisor, metricReporter, this.DefaultBarBuildSpecification);
      // The analytics controller is published through the base AnalyticsController property here,
      // before the data source manager, launch info provider and alert manager read that property;
      // moving this line down would hand them an unset value.
      this.AnalyticsController = this._portfolioMonitorAnalyticsController;
      this._labelController = new LabelController(cdpAdapter.LabelProvider, cdpAdapter.ScaleProvider, timeZoneManager, this.SymbolSupervisor, columnManager.ColumnMetaDataProvider, metricReporter, optionContextId);
      this._priceDisplayHintProvider = new PriceDisplayHintProvider(cdpAdapter);
      // Needs the view launcher, DOM depth manager and price display hint provider built above, so
      // those have to be created first.
      this._tradingController = new TradingController(this.SymbolSupervisor, ordPosTrkAdapter, tradingStateProviderFactory, workingOrderProvider, this._priceDisplayHintProvider, this._domDepthManager, orderGraphics, cdpAdapter.ScaleProvider, cdpAdapter.LabelProvider, synchronizeInvoke, volumeProvider, ordPosTrkUtility, portfolioMonitorControl, marketDataProvider, tickSizeProvider, priceCalculatorFactory, contractRootSettingsProvider, this._viewLauncher, tradingContextManager, columnManager.ColumnMetaDataProvider, aggregatingPositionProvider, enablementProvider, iniFile, metricReporter, resolutionManager, zallaBexDocumentId);
      // Receives the label, trading and user-value helpers and the shared DOM depth manager; every
      // helper after this line that takes DataSource or ColumnsFilterManager depends on it
      // existing.
      this._dataSourceManager = new PortfolioMonitorDataSourceManager(this.SymbolSupervisor, this.AnalyticsController, this._labelController, this._tradingController, this._domDepthManager, this._userValueEntityManager, this._priceDisplayHintProvider, conditionImageProvider, enablementProvider, orderGraphics);
      this._layoutItemsCalculator = new PortfolioMonitorLayoutItemsCalculator(this.SymbolSupervisor, this._dataSourceManager.ColumnsFilterManager);
      this._controlDialogs = new PortfolioMonitorControlDialogs(this._portfolioMonitorControl);
      // Uses the dialogs object created on the previous line, so that line has to come first.
      this.AnalyticsLayout = new PortfolioMonitorAnalyticsLayout(this.SymbolSupervisor, this._monitorPerformanceNotifier, this._controlDialogs, this._dataSourceManager.ColumnsFilterManager);
      this._visualParametersContextHolder = new VisualParametersContextHolder(this._portfolioMonitorControl, this._dataSourceManager.DataSource, this._visualParametersMetadataProvider);
      this._filteringParametersContextHolder = new FilteringParametersContextHolder(this._portfolioMonitorControl.WatchListControl, this._dataSourceManager);
      this._tradingPreferences = new TradingPreferences(false, false, false, false);
      // Not readonly, like the trading preferences and filtering holder, so it can be swapped
      // later.
      this._resolutionSleepingManager = new ResolutionSleepingManager(this._dataSourceManager.DataSource, this.SymbolResolver);
      this._metricsCollector = new MetricsCollector(this._portfolioMonitorAnalyticsController, this._dataSourceManager.DataSource, this.SymbolSupervisor);
      this._launchInfoProvider = new LaunchInfoProvider(this.SymbolSupervisor, this.AnalyticsController, this._tradingController, this._portfolioMonitorControl, this._iniFile);
      this.AlertManager = new IcAlertManager(aoFactory, this.AnalyticsController, this.SymbolSupervisor, systemMessageSender);
      this._titleProvider = new TitleProvider(this._portfolioMonitorAnalyticsController, this._tradingController, this._dataSourceManager.DataSource, this._portfolioMonitorControl);
      this._columnCustomNameManager = new ColumnCustomNameManager(this._dataSourceManager.DataSource);
      this._copyingToClipboardManager = new CopyingToClipboardManager(rtdLinkBuilder, portfolioMonitorControl, this._dataSourceManager.DataSource);
      this._addedColumnNotificationsManager = new AddedColumnNotificationsManager();
    }

    /// <summary>
    /// Looks up the chart of the currently selected column and returns its chart type from the
    /// analytics controller.
    /// </summary>
    public override Guid GetSelectedColumnChartType()
    {
      ChartId columnChartId = this._launchInfoProvider.GetSelectedColumnChartId();
      return this._portfolioMonitorAnalyticsController.GetChartType(columnChartId);
    }

    /// <summary>
    /// Both controllers are started before any labels or layout are added. The returned label ids
    /// are captured so the label columns can be put into that order once the layout exists.
    /// </summary>
    public override void SetupDefaultView(string symbol, DefaultViewSettings defaultViewSettings)
    {
      this.StartAnalyticsController();
      this.startLabelController();
      IEnumerable<LabelId> labelIds = this._labelController.AddDefaultLabels();
      SymbolId symbolId = this.SetupDefaultLayout(symbol, defaultViewSettings);
      // The default layout may produce no symbol, and in that case nothing is resolved.
      if (symbolId != null)
        this.resolveSymbols(new[] { symbolId });
      this._titleProvider.UpdateCurrentTitleAndNotify();
      this._portfolioMonitorControl.GridControl.MoveFocusToFirst();
      // Reordering comes last, after the columns exist; each label column is matched to the
      // captured ids by its LabelId.
      this.setGridControlColumnsOrder<LabelId, PortfolioMonitorLabelColumn>(labelIds, ColumnTypeFilter.LabelColumnFilter, column => column.LabelId);
    }

    /// <summary>
    /// Rejects a null or empty symbol, then scans the existing specifications in order. The first
    /// one that matches has its row activated and the method returns, so a symbol already in the
    /// grid is not added again. Only when nothing matches is a new row added.
    /// </summary>
    public override void ApplySymbol(string symbol)
    {
      QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(symbol, nameof (symbol));
      foreach (SymbolSpecification symbolSpecification in this.SymbolSupervisor.GetSymbolSpecifications())
      {
        if (symbolSpecification.MatchSymbol(symbol))
        {
          this.activateRow(symbolSpecification);
          return;
        }
      }
      this.addSymbol(symbol, true);
    }

    /// <summary>
    /// The colors are updated in the data source manager before the model view data is pushed, so
    /// the view picks up the new colors.
    /// </summary>
    public override void OnSyntheticStrategyColorChanged()
    {
      this._dataSourceManager.UpdateSyntheticStrategyColor();
      this.updateModelViewData();
    }

    /// <summary>
    /// The analytics controller is started first so that the chart counts taken around the merge
    /// are meaningful. For example, 2 charts before and 3 after pass (2, 3) to the message helper.
    /// </summary>
    public override void MergeStudyManager(
      string symbol,
      IStudyManager studyManager,
      bool isGlobalRecalculationModeUsed)
    {
      QUAREVIAUtils.VerifyArgumentNotNull((object) studyManager, nameof (studyManager));
      this.StartAnalyticsController();
      int chartCountBefore = this.AnalyticsController.GetChartIds().Count;
      SymbolId symbolId = this.Merge(symbol, studyManager, isGlobalRecalculationModeUsed);
      int chartCountAfter = this.AnalyticsController.GetChartIds().Count;
      this.displayNoStudiesOnAddingChartMessage(chartCountBefore, chartCountAfter);
      // Merge can return no symbol. In that case nothing is resolved or announced, but the title
      // is still refreshed below.
      if (symbolId != null)
      {
        this.resolveSymbols(new[] { symbolId });
        // The specification is read after resolving, and its ProposedSymbol is what gets reported
        // as the updated symbol.
        string proposedSymbol = this.SymbolSupervisor.GetSymbolSpecification(symbolId).ProposedSymbol;
        this.OnSymbolUpdated(proposedSymbol);
      }
      this._titleProvider.UpdateCurrentTitleAndNotify();
    }

    /// <summary>
    /// Both the label controller and the price display hint provider get the mode, so labels and
    /// price hints use the same quote mode.
    /// </summary>
    public override void SetQuoteMode(QuoteMode quoteMode)
    {
      this._labelController.SetQuoteMode(quoteMode);
      this._priceDisplayHintProvider.SetQuoteMode(quoteMode);
    }

    /// <summary>
    /// Only the price display hint provider takes part in the high/low mode.
    /// </summary>
    public override void SetHighLowMode(HighLowMode highLowMode)
    {
      this._priceDisplayHintProvider.SetHighLowMode(highLowMode);
    }

    /// <summary>
    /// Counts studies around the base add. For example, 4 before and 4 after passes (4, 4) to the
    /// message helper.
    /// </summary>
    public override void AddStudy(Guid studyTypeId)
    {
      int studiesCount = this.AnalyticsController.GetStudiesCount();
      base.AddStudy(studyTypeId);
      int studiesCountAfter = this.AnalyticsController.GetStudiesCount();
      this.displayNoChartsOnAddingStudyMessage(studiesCount, studiesCountAfter);
    }

    public override void ChangeOrCreateChart(Guid chartType)
    {
      // An empty GUID is rejected before anything starts.
      QUAREVIAUtils.VerifyArgument(!chartType.Equals(Guid.Empty), nameof (chartType));
      this.StartAnalyticsController();
      ChartId columnChartId = this._launchInfoProvider.GetSelectedColumnChartId();
      // When no chart column is selected, a new chart is added; otherwise the selected chart keeps
      // its id and only its type changes.
      if (columnChartId == null)
      {
        this.AddChart(chartType);
      }
      else
      {
        this.AnalyticsController.ChangeChartType(columnChartId, chartType);
      }
    }

    public override LaunchInfoData GetCurrentLaunchInfoData()
    {
      return this._launchInfoProvider.GetCurrentLaunchInfoData();
    }

    /// <summary>
    /// A call with no arguments gives an empty array, which passes the null check. Empty entries
    /// are replaced by substituteEmptySymbols before the symbols are added with the same true flag
    /// that ApplySymbol uses.
    /// </summary>
    void IPortfolioMonitorController.AddSymbols(params string[] symbols)
    {
      QUAREVIAUtils.VerifyArgumentNotNull((object) symbols, nameof (symbols));
      ICollection<string> source = substituteEmptySymbols(symbols);
      this.addSymbols(source, true);
    }

    /// <summary>
    /// Each name becomes a data-label column with no visual parameters. Select is lazy, so the
    /// names are enumerated only when addColumns consumes them.
    /// </summary>
    public void AddLabels(IEnumerable<string> labelNames)
    {
      QUAREVIAUtils.VerifyArgumentNotNull((object) labelNames, nameof (labelNames));
      this.addColumns(labelNames.Select<string, ColumnData>(labelName => new ColumnData(ColumnTypeId.CreateDataLabelId(labelName), null)));
    }

    /// <summary>
    /// Each entity type becomes a trading column with no visual parameters, built lazily in the
    /// same way as AddLabels.
    /// </summary>
    public void AddTradingEntities(IEnumerable<TradingEntityType> tradingEntityTypes)
    {
      QUAREVIAUtils.VerifyArgumentNotNull((object) tradingEntityTypes, nameof (tradingEntityTypes));
      this.addColumns(tradingEntityTypes.Select<TradingEntityType, ColumnData>(entityType => new ColumnData(ColumnTypeId.CreateTradingColumnId(entityType), null)));
    }

    /// <summary>
    /// The controllers are started before the portfolio name is checked, so a null or empty name
    /// throws after they have already started. Unlike SetupDefaultView, this path does not update
    /// the title or move the grid focus.
    /// </summary>
    void IPortfolioMonitorController.SetupDefaultViewWithPortfolio(string portfolioName, DefaultViewSettings defaultViewSettings)
    {
      this.StartAnalyticsController();
      this.startLabelController();
      QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(portfolioName, nameof (portfolioName));
      IEnumerable<LabelId> labelIds = this._labelController.AddDefaultLabels();
      // Whether a chart can be added is taken from the analytics layout at this moment and passed
      // into the default layout setup.
      this._portfolioMonitorAnalyticsController.SetupDefaultLayout(defaultViewSettings, this.AnalyticsLayout.CanAddChart());
      this.addPortfolio(portfolioName);
      this.setGridControlColumnsOrder<LabelId, PortfolioMonitorLabelColumn>(labelIds, ColumnTypeFilter.LabelColumnFilter, column => column.LabelId);
    }

    /// <summary>
    /// Only the label controller is started here; the analytics and trading controllers are left
    /// untouched.
    /// </summary>
    public void SetupLabelDefaultView(string symbol)
    {
      this.startLabelController();
      this.addSymbol(symbol, true);
      // A capacity of 8 fits the three entries here plus the five added below.
      IList<ColumnData> columnDataCollection = new List<ColumnData>(8)
      {
        new ColumnData(ColumnTypeId.PRICE_LABEL_TYPE_ID, null),
        new ColumnData(ColumnTypeId.PRICE_NC_LABEL_TYPE_ID, null),
        new ColumnData(ColumnTypeId.CreateDataLabelId("PerCentNetLastTrade"), null)
      };
      // PerCentNetLastTrade is added a second time with histogram visual parameters, so the grid
      // shows that label both as plain values and as a histogram.
      VisualParameters histogramParameters = VisualParametersProvider.CreateVisualParametersWithHistogram(this._visualParametersMetadataProvider);
      columnDataCollection.Add(new ColumnData(ColumnTypeId.CreateDataLabelId("PerCentNetLastTrade"), histogramParameters));
      columnDataCollection.Add(new ColumnData(ColumnTypeId.CreateDataLabelId("MT_LastBidVolume"), null));
      columnDataCollection.Add(new ColumnData(ColumnTypeId.CreateDataLabelId("Bid"), null));
      columnDataCollection.Add(new ColumnData(ColumnTypeId.CreateDataLabelId("Ask"), null));
      columnDataCollection.Add(new ColumnData(ColumnTypeId.CreateDataLabelId("MT_LastAskVolume"), null));
      this.addColumns(columnDataCollection);
      // After the columns are added, the grid scrolls to the left edge and focuses the first cell,
      // so the view opens at the start.
      this._portfolioMonitorControl.GridControl.ScrollToLeft();
      this._portfolioMonitorControl.GridControl.MoveFocusToFirst();
    }

    /// <summary>
    /// Both the label and trading controllers are started before the symbol and columns are added,
    /// because the trading columns need the trading controller.
    /// </summary>
    public void SetupTradingDefaultView(string symbol)
    {
      this.startLabelController();
      this.startTradingController();
      this.addSymbol(symbol, true);
      // Two price label columns are followed by twelve trading columns, 14 entries in a list sized
      // for 16.
      this.addColumns(new List<ColumnData>(16)
      {
        new ColumnData(ColumnTypeId.PRICE_LABEL_TYPE_ID, null),
        new ColumnData(ColumnTypeId.PRICE_NC_LABEL_TYPE_ID, null),
        new ColumnData(ColumnTypeId.CreateTradingColumnId(TradingEntityType.LastTradeSide), null),
        new ColumnData(ColumnTypeId.CreateTradingColumnId(TradingEntityType.OverlayIndicator), null),
        new ColumnData(ColumnTypeId.CreateTradingColumnId(TradingEntityType.PositionOverlay), null),
        new ColumnData(ColumnTypeId.CreateTradingColumnId(TradingEntityType.AccountPositionOverlay), null),
        new ColumnData(ColumnTypeId.CreateTradingColumnId(TradingEntityType.IceberqOrderOverlay), null),
        new ColumnData(ColumnTypeId.CreateTradingColumnId(TradingEntityType.BuyButton), null),
        new ColumnData(ColumnTypeId.CreateTradingColumnId(TradingEntityType.MarketOrderView), null),
        new ColumnData(ColumnTypeId.CreateTradingColumnId(TradingEntityType.QuickOrderView), null),
        new ColumnData(ColumnTypeId.CreateTradingColumnId(TradingEntityType.DomView), null),
        new ColumnData(ColumnTypeId.CreateTradingColumnId(TradingEntityType.SellButton), null),
        new ColumnData(ColumnTypeId.CreateTradingColumnId(TradingEntityType.DomTickSizeLadder), null),
        new ColumnData(ColumnTypeId.CreateTradingColumnId(TradingEntityType.PriceSeparator), null)
      });
      // The default trading filters are added after the trading columns exist.
      this._filteringParametersContextHolder.AddTradingDefaultFilters();
      this._portfolioMonitorControl.GridControl.ScrollToLeft();
      this._portfolioMonitorControl.GridControl.MoveFocusToFirst();
    }
  }
}
