/*
 * Bundles every service a portfolio monitor needs into one object. The constructor hands the
 * services common to all monitors to MonitorAxComponentsBase and keeps the portfolio-specific ones
 * in its own properties. Each of those properties is assigned once, in the constructor, and has a
 * private setter, so the set of services is fixed once the object is built. No argument is checked
 * here, so a null service is stored as null and only shows up when something uses it.
 */
namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Forms;
    using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
    using QUAREVIA.Framework.Service.IniFileContract;
    using QUAREVIA.Framework.Service.MetricsContract;
    using QUAREVIA.Framework.Service.OptProviderAccessorContract;
    using QUAREVIA.Framework.Service.RtdLinkBuilderContract;
    using QUAREVIA.Framework.Service.AoObjectsFactory;
    using QUAREVIA.Framework.Service.CdpClientContract;
    using QUAREVIA.Framework.Service.EnablementsContract;
    using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
    using QUAREVIA.Framework.Core.PortfolioContract;
    using QUAREVIA.Framework.Core.PreferencesContract;
    using QUAREVIA.Framework.Core.SystemMessageSenderContract;
    using QUAREVIA.Framework.Core.TimeContract;
    using QUAREVIA.Framework.UI.DirectX;
    using QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest;
    using QUAREVIA.Market.Service.ColumnManagerContract;
    using QUAREVIA.Market.Service.StudyEngineContract;
    using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
    using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
    using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;
    using QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider;
    using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
    using QUAREVIA.Market.Service.TradingComponentsContract.VolumeProvider;
    using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
    using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;
    using QUAREVIA.Market.Service.VisualParametersContract;
    using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
    using QUAREVIA.Market.UI.StudyEngineUtility.ConditionImageProvider;
    using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
    using QUAREVIA.Monitor.Service.MonitorControllerContract;

    /// <summary>
    /// DebuggerStepThrough makes the debugger step over this class's code instead of stopping in
    /// it.
    /// </summary>
    [DebuggerStepThrough]
    public sealed class PortfolioMonitorAxComponents : MonitorAxComponentsBase {
        /// <summary>
        /// Of the 33 parameters, 16 go to the base constructor and the other 17 are stored here.
        /// The base receives its arguments in its own order, which differs from this parameter
        /// list; for example, orderGraphics comes last in the base call but sits in the middle
        /// here. When adding or moving a dependency, update both this signature and the base call,
        /// and keep every caller's argument order matching this signature.
        /// </summary>
        public PortfolioMonitorAxComponents(IStudyFactory studyFactory, ICdpAdapter cdpAdapter, IRefreshingManager refreshingManager, IExpressionResolutionManager resolutionManager, ISystemMessageSender systemMessageSender, IPreferenceManager preferenceManager, IPortfolioManager portfolioManager,
             IAoObjectsFactory aoObjectsFactory, IConditionImageProvider conditionImageProvider, ISynchronizeInvoke synchronizeInvoke, IMonitorPerformanceNotifier monitorPerformanceNotifier, IVisualParametersManagerProvider visualParametersManagerProvider,
             ITimeZoneManager timeZoneManager, IOptProviderAccessor optProviderAccessor, IOrdPosTrkAdapter ordPosTrkAdapter, ITradingStateProviderFactory tradingStateProviderFactory,
             IWorkingOrderProvider workingOrderProvider, IOrderGraphics orderGraphics, ITickSizeProvider tickSizeProvider, IPriceCalculatorFactory priceCalculatorFactory,
             IVolumeProvider volumeProvider, IMarketDataProvider marketDataProvider, IContractRootSettingsProvider contractRootSettingsProvider, IOrdPosTrkUtility ordPosTrkUtility, IRtdLinkBuilder rtdLinkBuilder, IIniFile iniFile,
             IPortfolioMonitorColumnManager columnManager, IDataflowTracker dataflowTracker, IDirectXEngineManager directXEngineManager, ISymbolAutosuggestProvider symbolAutosuggestProvider, IAggregatingPositionProvider aggregatingPositionProvider,
             IEnablementProvider enablementProvider, IMetricReporter metricReporter)
            : base(studyFactory, cdpAdapter, refreshingManager, resolutionManager, systemMessageSender, preferenceManager, aoObjectsFactory,
            conditionImageProvider, synchronizeInvoke, monitorPerformanceNotifier, enablementProvider, visualParametersManagerProvider, dataflowTracker, symbolAutosuggestProvider, metricReporter, orderGraphics) {
            // These assignments cover exactly the parameters that the base call leaves out;
            // portfolioManager and columnManager are among those kept only here.
            this.PortfolioManager = portfolioManager;
            this.TimeZoneManager = timeZoneManager;
            this.OptProviderAccessor = optProviderAccessor;
            this.OrdPosTrkAdapter = ordPosTrkAdapter;
            this.TradingStateProviderFactory = tradingStateProviderFactory;
            this.WorkingOrderProvider = workingOrderProvider;
            this.TickSizeProvider = tickSizeProvider;
            this.PriceCalculatorFactory = priceCalculatorFactory;
            this.VolumeProvider = volumeProvider;
            this.ContractRootSettingsProvider = contractRootSettingsProvider;
            this.MarketDataProvider = marketDataProvider;
            this.OrdPosTrkUtility = ordPosTrkUtility;
            this.RtdLinkBuilder = rtdLinkBuilder;
            this.IniFile = iniFile;
            this.ColumnManager = columnManager;
            this.DirectXEngineManager = directXEngineManager;
            this.AggregatingPositionProvider = aggregatingPositionProvider;
        }

        /// <summary>
        /// Every property below is read-only from outside and keeps the instance given to the
        /// constructor.
        /// </summary>
        public IPortfolioManager PortfolioManager { get; private set; }
        public ITimeZoneManager TimeZoneManager { get; private set; }
        public IOptProviderAccessor OptProviderAccessor { get; private set; }
        public IOrdPosTrkAdapter OrdPosTrkAdapter { get; private set; }
        public ITradingStateProviderFactory TradingStateProviderFactory { get; private set; }
        public IWorkingOrderProvider WorkingOrderProvider { get; private set; }
        public ITickSizeProvider TickSizeProvider { get; private set; }
        public IPriceCalculatorFactory PriceCalculatorFactory { get; private set; }
        public IVolumeProvider VolumeProvider { get; private set; }
        public IContractRootSettingsProvider ContractRootSettingsProvider { get; private set; }
        public IMarketDataProvider MarketDataProvider { get; private set; }
        public IOrdPosTrkUtility OrdPosTrkUtility { get; private set; }
        public IRtdLinkBuilder RtdLinkBuilder { get; private set; }
        public IIniFile IniFile { get; private set; }
        /// <summary>
        /// Typed as IPortfolioMonitorColumnManager, so this bundle only accepts a column manager
        /// made for portfolio monitors.
        /// </summary>
        public IPortfolioMonitorColumnManager ColumnManager { get; private set; }
        public IDirectXEngineManager DirectXEngineManager { get; private set; }
        /// <summary>
        /// Last of the 17 portfolio-specific services; a new one needs a parameter, an assignment
        /// in the constructor and a property here.
        /// </summary>
        public IAggregatingPositionProvider AggregatingPositionProvider { get; private set; }
    }
}
