/*
 * Supplies monitor controllers and visual-parameter contexts through one shared factory object.
 * Instrument and portfolio monitor controllers are built by static methods that take every
 * collaborator from the caller and hand them unchanged to the static Create method of
 * InstrumentMonitorController or PortfolioMonitorController, so the factory keeps no state of its
 * own. The interface members create a VisualParametersContextHolder for a control and data source,
 * and a visual parameters context for a trading entity by delegating to
 * PortfolioMonitorTradingColumn. Callers reach the interface members through Instance, since the
 * constructor is private.
 */
using System;
using System.ComponentModel;
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.PortfolioContract;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Core.TimeContract;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Framework.Service.RtdLinkBuilderContract;
using QUAREVIA.Framework.Service.TradingContextManagerContract;
using QUAREVIA.Framework.UI.DirectX;
using QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest;
using QUAREVIA.Market.Service.ColumnManagerContract;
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
using QUAREVIA.Market.UI.StudyEngineUtility.ConditionImageProvider;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.View;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController
{
    /// <summary>
    /// Sealed with a private constructor, so Instance is the only object of this type; it holds no
    /// fields, so sharing it between callers carries no state from one to another.
    /// </summary>
    public sealed class ControllerFactory : IMonitorControllerFactory
    {
        /// <summary>
        /// Typed as the interface, so only IMonitorControllerFactory members are visible through
        /// it; the static controller builders below are called on the class name instead.
        /// </summary>
        public static readonly IMonitorControllerFactory Instance = new ControllerFactory();

        /// <summary>
        /// Kept private so that Instance, created once when the type initializes, is the only way
        /// to get this factory.
        /// </summary>
        private ControllerFactory() { }

        /// <summary>
        /// Builds an instrument monitor controller by forwarding all sixteen arguments to
        /// InstrumentMonitorController.Create; this method checks none of them itself and passes
        /// zallaBexDocumentId through untouched.
        /// </summary>
        public static IInstrumentMonitorController CreateInstrumentMonitorController(
            IInstrumentMonitorControl instrumentMonitorControl,
            IRefreshingManager refreshingManager,
            IExpressionResolutionManager expressionResolutionManager,
            ISystemMessageSender systemMessageSender,
            IStudyFactory studyFactory,
            IAoObjectsFactory aoFactory,
            IConditionImageProvider conditionImageProvider,
            ICdpAdapter cdpAdapter,
            ISynchronizeInvoke synchronizeInvoke,
            IMonitorPerformanceNotifier monitorPerformanceNotifier,
            IEnablementProvider enablementProvider,
            IMonitorMetricReporter metricReporter,
            IDataflowTracker dataflowTracker,
            ISymbolAutosuggestProvider symbolAutosuggestProvider,
            IOrderGraphics orderGraphics,
            long zallaBexDocumentId)
        {
            // Arguments go out in exactly the order of this method's own parameters, so a new
            // parameter must be added at the matching position in this call as well.
            return InstrumentMonitorController.Create(
                instrumentMonitorControl,
                refreshingManager,
                expressionResolutionManager,
                systemMessageSender,
                studyFactory,
                aoFactory,
                conditionImageProvider,
                cdpAdapter,
                synchronizeInvoke,
                monitorPerformanceNotifier,
                enablementProvider,
                metricReporter,
                dataflowTracker,
                symbolAutosuggestProvider,
                orderGraphics,
                zallaBexDocumentId);
        }
        /// <summary>
        /// Builds a portfolio monitor controller from thirty-six arguments, all forwarded to
        /// PortfolioMonitorController.Create without checks or changes here, including
        /// optionContextId and isSpreadsheetTrader.
        /// </summary>
        public static IPortfolioMonitorController CreatePortfolioMonitorController(
            IPortfolioMonitorControl portfolioMonitorControl,
            IPortfolioManager portfolioManager,
            ICdpAdapter cdpAdapter,
            IRefreshingManager refreshingManager,
            IExpressionResolutionManager resolutionManager,
            IStudyFactory studyFactory,
            IAoObjectsFactory aoFactory,
            ISystemMessageSender systemMessageSender,
            ISynchronizeInvoke synchronizeInvoke,
            IMonitorPerformanceNotifier monitorPerformanceNotifier,
            ITimeZoneManager timeZoneManager,
            IVisualParametersManager visualParametersManager,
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
            IDirectXEngineManager directXEngineManager,
            IConditionImageProvider conditionImageProvider,
            ISymbolAutosuggestProvider symbolAutosuggestProvider,
            IAggregatingPositionProvider aggregatingPositionProvider,
            IEnablementProvider enablementProvider,
            IPortfolioMonitorMetricReporter metricReporter,
            long zallaBexDocumentId,
            Guid optionContextId,
            bool isSpreadsheetTrader
        )
        {
            // Unlike the instrument case, the argument order here differs from this method's
            // parameter list: systemMessageSender comes before aoFactory, conditionImageProvider
            // moves up to follow aoFactory, and tradingContextManager moves after
            // contractRootSettingsProvider. Match any change against the order Create expects, not
            // against the parameters above.
            return PortfolioMonitorController.Create(
                portfolioMonitorControl,
                portfolioManager,
                cdpAdapter,
                refreshingManager,
                resolutionManager,
                studyFactory,
                systemMessageSender,
                aoFactory,
                conditionImageProvider,
                synchronizeInvoke,
                monitorPerformanceNotifier,
                timeZoneManager,
                visualParametersManager,
                ordPosTrkAdapter,
                tradingStateProviderFactory,
                workingOrderProvider,
                orderGraphics,
                volumeProvider,
                contractRootSettingsProvider,
                tradingContextManager,
                marketDataProvider,
                tickSizeProvider,
                priceCalculatorFactory,
                ordPosTrkUtility,
                rtdLinkBuilder,
                iniFile,
                columnManager,
                dataflowTracker,
                directXEngineManager,
                symbolAutosuggestProvider,
                aggregatingPositionProvider,
                enablementProvider,
                metricReporter,
                zallaBexDocumentId,
                optionContextId,
                isSpreadsheetTrader);
        }

        /// <inheritdoc/>
        IMonitorVisualParametersContextHolder IMonitorControllerFactory.CreateVisualParametersContextHolder(IMonitorControl control, IMonitorDataSource dataSource)
        {
            // Explicit interface implementation, so it is callable only through an
            // IMonitorControllerFactory reference such as Instance; each call creates a new holder
            // and passes null as its third constructor argument.
            return new VisualParametersContextHolder(control, dataSource, null);
        }

        public IMonitorVisualParametersContext CreateVisualParametersContext(
            TradingEntityId tradingEntityId,
            TradingEntitySpecification tradingEntitySpecification)
        {
            // The context is created entirely by PortfolioMonitorTradingColumn's static method;
            // this factory adds nothing and keeps no reference to the result.
            return PortfolioMonitorTradingColumn.CreateVisualParametersContext(tradingEntityId, tradingEntitySpecification);
        }
    }
}
