/*
 * Coordinates a group of per-feature trading managers for the monitor. The public constructor
 * builds the managers from injected providers, and this class then sends each symbol, enablement,
 * account and connection event to them in a fixed order. Trading entities are created by the
 * manager that owns their type, and the id-to-type registry kept here routes later output,
 * order-size and order-state requests back to that manager. Orders are placed, modified and
 * cancelled through the routing manager, using sizes from the order-size manager and speculation
 * settings from the speculation-type manager. State is saved as a version byte followed by each
 * stateful manager's own section, and after loading, the entity registry is rebuilt from those
 * managers.
 */
namespace QUAREVIA.Monitor.Model.TradingSupervisor
{
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.Data;
    using QUAREVIA.Framework.Domain.DataContract;
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    using QUAREVIA.Framework.Service.CdpClientContract.Label;
    using QUAREVIA.Framework.Service.CdpClientContract.Scale;
    using QUAREVIA.Framework.Service.EnablementsContract;
    using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
    using QUAREVIA.Market.Domain.Data;
    using QUAREVIA.Market.Service.ColumnManagerContract.Column;
    using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
    using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
    using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;
    using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
    using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
    using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
    using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;
    using QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider;
    using QUAREVIA.Market.Service.TradingComponentsContract.VolumeProvider;
    using QUAREVIA.Monitor.Domain.Data;
    using QUAREVIA.Monitor.Domain.Data.CellsData;
    using QUAREVIA.Monitor.Domain.Data.Identifiers;
    using QUAREVIA.Monitor.Model.Data;
    using QUAREVIA.Monitor.Model.SymbolSupervisor;
    using QUAREVIA.Monitor.Model.TradingSupervisor.DomManager;
    using QUAREVIA.Monitor.Model.TradingSupervisor.OrderNotificationManager;
    using QUAREVIA.Monitor.Model.TradingSupervisor.OrderPlaceInQueue;
    using QUAREVIA.Monitor.Model.TradingSupervisor.OrderRoutingManager;
    using QUAREVIA.Monitor.Model.TradingSupervisor.OrderSizeManager;
    using QUAREVIA.Monitor.Model.TradingSupervisor.PositionManager;
    using IPositionManager = QUAREVIA.Monitor.Model.TradingSupervisor.PositionManager.IPositionManager;
    using QUAREVIA.Monitor.Model.TradingSupervisor.PositionModificationManager;
    using QUAREVIA.Monitor.Model.TradingSupervisor.PriceCalculatorManager;
    using QUAREVIA.Monitor.Model.TradingSupervisor.PriceComparatorManager;
    using QUAREVIA.Monitor.Model.TradingSupervisor.SymbolRegistrationManager;
    using QUAREVIA.Monitor.Model.TradingSupervisor.TradingControlManager;
    using QUAREVIA.Monitor.Model.TradingSupervisor.VolumeCalculatorManager;
    using QUAREVIA.Monitor.Model.TradingSupervisorContract;
    using QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager;
    using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;
    using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using OrderSide = QUAREVIA.Market.Domain.Data.OrderSide;
    using OrderSpeculationType = QUAREVIA.Monitor.Domain.Data.OrderSpeculationType;
    using OrderFillEffect = QUAREVIA.Monitor.Domain.Data.OrderFillEffect;

    /// <summary>
    /// Facade behind ITradingSupervisor: it owns the manager instances, their event subscriptions
    /// and their disposal. Every public method assumes initialize has run, so the two dictionaries
    /// and the manager fields are set; after Dispose, methods that delegate to a nulled manager
    /// fail with NullReferenceException.
    /// </summary>
    public sealed class TradingSupervisor : ITradingSupervisor
    {
        /// <summary>
        /// Version byte written first by Serialize. Deserialize also accepts 0 and 1, whose streams
        /// contain fewer manager sections. Raising this value needs a new deserializeVersionN
        /// chained to the previous one and an explicit case for 2, because the current case label
        /// is the constant itself.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 2;

        /// <summary>
        /// Assigned only by the public constructor; SendRfqRequest reaches the order management
        /// provider through it.
        /// </summary>
        private readonly IOrdPosTrkAdapter _ordPosTrkAdapter;
        /// <summary>
        /// Assigned only by the public constructor; SendRfqRequest reads the known symbol ids and
        /// the full symbol text from it.
        /// </summary>
        private readonly ISymbolSupervisor _symbolSupervisor;
        /// <summary>
        /// Assigned only by the public constructor and handed to the position, order-size,
        /// trading-control and notification managers it builds.
        /// </summary>
        private readonly IOrderSizeAndPositionFormatter _orderSizeAndPositionFormatter;

        /// <summary>
        /// Registry of every live trading entity and its type. AddTradingEntity and Deserialize
        /// fill it. RemoveTradingEntity removes entries one at a time, and deserializeVersion0
        /// clears it completely. When its count crosses zero in either direction,
        /// onHasTradingColumnsChanged runs.
        /// </summary>
        private Dictionary<TradingEntityId, TradingEntityType> _tradingEntityIdToTradingEntityTypeMap;

        /// <summary>
        /// Fixed routing table from entity type to owning manager, built once in initialize. A type
        /// missing from it cannot be added as an entity, because getTradingManager reports it
        /// through Verify.
        /// </summary>
        private IDictionary<TradingEntityType, ITradingManager> _tradingEntityTypeToTradingManagerMap;
        /// <summary>
        /// Manager references assigned only in initialize. Dispose sets the ones it disposes back
        /// to null.
        /// </summary>
        private IPositionManager _positionManager;
        private IPositionModificationManager _positionModificationManager;
        private ITradingControlManager _tradingControlManager;
        private IOrderSizeManager _orderSizeManager;
        private IOrderSpeculationTypeManager _orderSpeculationTypeManager;
        private IPriceComparatorManager _priceComparatorManager;
        private IPriceCalculatorManager _priceCalculatorManager;
        private IVolumeCalculatorManager _volumeCalculatorManager;
        private IOrderRoutingManager _orderRoutingManager;
        private IDomManager _domManager;
        private IOrderNotificationManager _orderNotificationManager;
        private IOrderFilterFactory _orderFilterFactory;
        private ITradingEnablementsHolder _tradingEnablementsHolder;
        private IOrderTypeSuppressionDistanceManager _orderTypeSuppressionDistanceManager;
        private ISymbolRegistrationManager _symbolRegistrationManager;
        private IOrderPlaceInQueueManager _orderPlaceInQueueManager;

        /// <summary>
        /// Receives one ReportAddTradingEntity per entity, with the type name as text, both for
        /// live additions and for entities restored from an archive.
        /// </summary>
        private IPortfolioMonitorMetricReporter _metricReporter;

        /// <summary>
        /// Builds the whole manager graph so that each manager's dependencies exist before it is
        /// created. The comparator comes before the price calculator. The price calculator comes
        /// before the suppression-distance, trading-control, routing, DOM, notification and
        /// place-in-queue managers, which all receive it. The shared wiring then happens in
        /// initialize.
        /// </summary>
        public TradingSupervisor(
            ISymbolSupervisor symbolSupervisor,
            IOrdPosTrkAdapter ordPosTrkAdapter,
            IWorkingOrderProvider workingOrderProvider,
            IDomDepthManager domDepthManager,
            IOrderGraphics orderGraphics,
            IScaleProvider scaleProvider,
            IMarketDataProvider marketDataProvider,
            ITickSizeProvider tickSizeProvider,
            IPriceCalculatorFactory priceCalculatorFactory,
            ILabelProvider labelProvider,
            IVolumeProvider volumeProvider,
            IContractRootSettingsProvider contractRootSettingsProvider,
            IOrdPosTrkUtility ordPosTrkUtility,
            ITradingEnablementsHolder tradingEnablementsHolder,
            IPriceFormatter priceFormatter,
            IAggregatingPositionProvider aggregatingPositionProvider,
            IOrderSizeAndPositionFormatter orderSizeAndPositionFormatter,
            IPriceDisplayHintProvider priceDisplayHintProvider,
            IDomCompressionModeManager domCompressionModeManager,
            IEnablementProvider enablementProvider,
            IPortfolioMonitorMetricReporter metricReporter,
            IExpressionResolutionManager resolutionManager)
        {
            // Only these two collaborators are kept in fields here. Later lines read the adapter's
            // sub-providers both through this field and through the parameter.
            this._symbolSupervisor = symbolSupervisor.EnsureArgumentNotNull("symbolSupervisor");
            this._ordPosTrkAdapter = ordPosTrkAdapter.EnsureArgumentNotNull("ordPosTrkAdapter");

            // These arguments are not stored; they go into the managers below, and they are
            // checked before any manager is built.
            QUAREVIAUtils.VerifyArgumentNotNull(volumeProvider, "volumeProvider");
            QUAREVIAUtils.VerifyArgumentNotNull(contractRootSettingsProvider, "contractRootSettingsProvider");
            QUAREVIAUtils.VerifyArgumentNotNull(ordPosTrkUtility, "ordPosTrkUtility");
            QUAREVIAUtils.VerifyArgumentNotNull(tradingEnablementsHolder, "tradingEnablementsHolder");
            QUAREVIAUtils.VerifyArgumentNotNull(metricReporter, "metricReporter");
            QUAREVIAUtils.VerifyArgumentNotNull(resolutionManager, "resolutionManager");

            // The adapter's trading preferences and position provider are checked too, because
            // several managers take them. The adapter-level position manager type is written out
            // in full because the alias IPositionManager refers to the monitor's own interface.
            ITradingPreferencesProvider tradingPreferencesProvider = ordPosTrkAdapter.TradingPreferencesProvider.EnsureArgumentNotNull("TradingPreferencesProvider");
            QUAREVIA.Market.Service.OrdPosTrkAdapterContract.IPositionManager positionManagerProvider = ordPosTrkAdapter.PositionManager.EnsureArgumentNotNull("PositionManager");

            this._orderSizeAndPositionFormatter = orderSizeAndPositionFormatter.EnsureArgumentNotNull("orderSizeAndPositionFormatter");

            // Serves every position-related entity type listed in the routing table and receives
            // the formatter stored just above.
            IPositionManager positionManager = new PositionManager.PositionManager(
                tradingEnablementsHolder, 
                aggregatingPositionProvider, 
                symbolSupervisor,
                scaleProvider, 
                contractRootSettingsProvider,
                _orderSizeAndPositionFormatter
                );

            // Created through a factory method. It supplies the primary and secondary default
            // sizes that getOrderSize reads and the sizes the trading-control manager is built on.
            IOrderSizeManager orderSizeManager = OrderSizeManager.OrderSizeManager.Create(
                tradingPreferencesProvider, 
                symbolSupervisor, 
                _orderSizeAndPositionFormatter, 
                ordPosTrkUtility);

            // Supplies the speculation type and fill effect that placement, liquidation and
            // reversal read for each symbol at call time.
            IOrderSpeculationTypeManager orderSpeculationTypeManager = new OrderSpeculationTypeManager(
                symbolSupervisor, contractRootSettingsProvider, this._ordPosTrkAdapter.TradingPreferencesProvider, ordPosTrkUtility);

            // Shared comparator passed to the price calculator, volume calculator, order filter
            // factory and DOM manager.
            IPriceComparatorManager priceComparatorManager = new PriceComparatorManager.PriceComparatorManager(_symbolSupervisor);

            // Held in a variable of the concrete class. The same instance goes to the
            // suppression-distance, trading-control, routing, DOM, notification and place-in-queue
            // managers, and the routing and DOM managers each receive it in two parameter
            // positions.
            PriceCalculatorManager.PriceCalculatorManager priceCalculatorManager = new PriceCalculatorManager.PriceCalculatorManager(
                tradingEnablementsHolder, domDepthManager, marketDataProvider,
                tickSizeProvider, priceDisplayHintProvider, volumeProvider, priceCalculatorFactory,
                symbolSupervisor, priceFormatter, priceComparatorManager,
                domCompressionModeManager);

            // Needs the price calculator and the DOM depth manager, so it is created after the
            // calculator.
            IOrderTypeSuppressionDistanceManager orderTypeSuppressionDistanceManager = new OrderTypeSuppressionDistance.OrderTypeSuppressionDistanceManager(
                ordPosTrkUtility, symbolSupervisor, tradingPreferencesProvider, tradingEnablementsHolder,
                domDepthManager, priceCalculatorManager, priceFormatter);

            // Uses the same comparator instance as the price calculator.
            IVolumeCalculatorManager volumeCalculatorManager = new VolumeCalculatorManager.VolumeCalculatorManager(
                _symbolSupervisor, priceComparatorManager);

            // Built from the size, speculation, price and suppression-distance managers;
            // initialize later subscribes to its ModelDataChanged event.
            ITradingControlManager tradingControlManager = TradingControlManager.TradingControlManager.Create(
                tradingEnablementsHolder, symbolSupervisor, domDepthManager, orderSizeManager,
                tradingPreferencesProvider, orderGraphics, ordPosTrkUtility, priceCalculatorManager,
                orderTypeSuppressionDistanceManager, orderSpeculationTypeManager, _orderSizeAndPositionFormatter);

            // Exposed through the OrderFilterFactory property and also handed to the notification
            // manager.
            IOrderFilterFactory orderFilterFactory = new OrderNotificationManager.OrderFilterFactory(ordPosTrkUtility, priceComparatorManager);

            // Places, modifies and cancels orders through the adapter's order management provider;
            // initialize later subscribes to its ReadyForTrading event.
            IOrderRoutingManager orderRoutingManager = new OrderRoutingManager.OrderRoutingManager(
                tradingEnablementsHolder, priceCalculatorManager, volumeCalculatorManager, priceCalculatorManager,
                ordPosTrkAdapter.OrderManagementProvider, symbolSupervisor, tradingPreferencesProvider,
                ordPosTrkUtility, aggregatingPositionProvider, contractRootSettingsProvider);

            // Owns the best bid/ask price and volume entity types and is built on the price and
            // volume calculators.
            IDomManager domManager = DomManager.DomManager.Create(
                tradingEnablementsHolder, symbolSupervisor, domDepthManager, aggregatingPositionProvider,
                priceCalculatorManager, scaleProvider, labelProvider, contractRootSettingsProvider,
                priceComparatorManager, priceCalculatorManager, volumeCalculatorManager);

            // Owns the working and last buy/sell entity types; getOrderValueOutput and the
            // order-state methods always query this manager.
            IOrderNotificationManager orderNotificationManager = OrderNotificationManager.OrderNotificationManager.Create(
                tradingEnablementsHolder, symbolSupervisor, domDepthManager, priceCalculatorManager,
                workingOrderProvider, orderGraphics, ordPosTrkUtility, orderFilterFactory, orderSizeAndPositionFormatter);

            // Uses the adapter-level position manager and serves LiquidatePosition and
            // ReversePosition.
            IPositionModificationManager positionModificationManager = new PositionModificationManager.PositionModificationManager(
                tradingEnablementsHolder, positionManagerProvider, symbolSupervisor);

            // Also receives the adapter's synthetic strategy provider and the expression
            // resolution manager. Every symbol, enablement, account and connection pass starts
            // with this manager.
            ISymbolRegistrationManager symbolRegistrationManager = new SymbolRegistrationManager.SymbolRegistrationManager(
                symbolSupervisor, ordPosTrkAdapter.OrderManagementProvider, ordPosTrkAdapter.SyntheticStrategyProvider,
                tradingEnablementsHolder, resolutionManager);

            // Combines the working orders with the adapter's queue-position provider; only the
            // place-in-queue manager uses it.
            OrderPlaceInQueueByPriceProvider orderPlaceInQueueProvider = new OrderPlaceInQueueByPriceProvider(
                workingOrderProvider, _ordPosTrkAdapter.OrderPlaceInQueueProvider);
            IOrderPlaceInQueueManager orderPlaceInQueueManager = new OrderPlaceInQueue.OrderPlaceInQueueManager(
                tradingEnablementsHolder, symbolSupervisor, domDepthManager,
                priceCalculatorManager, orderPlaceInQueueProvider, tradingPreferencesProvider, scaleProvider, enablementProvider);

            // Everything both constructors share (field assignment, routing table, event
            // subscriptions) happens in initialize.
            this.initialize(
                positionManager, 
                tradingControlManager, 
                domManager, 
                orderSizeManager, 
                orderSpeculationTypeManager,
                priceComparatorManager, 
                priceCalculatorManager, 
                volumeCalculatorManager, 
                orderRoutingManager,
                orderNotificationManager, 
                positionModificationManager, 
                orderFilterFactory, 
                tradingEnablementsHolder,
                orderTypeSuppressionDistanceManager,
                symbolRegistrationManager,
                orderPlaceInQueueManager,
                metricReporter);
        }

        /// <summary>
        /// Takes managers that are already built and does no argument checks. initialize subscribes
        /// to tradingControlManager and orderRoutingManager, so those two must be non-null. The
        /// adapter, symbol supervisor and formatter fields stay null on this path, and
        /// SendRfqRequest dereferences them.
        /// </summary>
        internal TradingSupervisor(
            IPositionManager positionManager,
            ITradingControlManager tradingControlManager,
            IDomManager domManager,
            IOrderSizeManager orderSizeManager,
            IOrderSpeculationTypeManager orderSpeculationTypeManager,
            IPriceComparatorManager priceComparatorManager,
            IPriceCalculatorManager priceCalculatorManager,
            IVolumeCalculatorManager volumeCalculatorManager,
            IOrderRoutingManager orderRoutingManager,
            IOrderNotificationManager orderNotificationManager,
            IPositionModificationManager positionModificationManager,
            IOrderFilterFactory orderFilterFactory,
            ITradingEnablementsHolder tradingEnablementsHolder,
            IOrderTypeSuppressionDistanceManager orderTypeSuppressionDistanceManager,
            ISymbolRegistrationManager symbolRegistrationManager,
            IOrderPlaceInQueueManager orderPlaceInQueueManager,
            IPortfolioMonitorMetricReporter metricReporter)
        {
            this.initialize(
                positionManager, 
                tradingControlManager, 
                domManager, 
                orderSizeManager, 
                orderSpeculationTypeManager,
                priceComparatorManager, 
                priceCalculatorManager, 
                volumeCalculatorManager, 
                orderRoutingManager,
                orderNotificationManager, 
                positionModificationManager, 
                orderFilterFactory, 
                tradingEnablementsHolder,
                orderTypeSuppressionDistanceManager,
                symbolRegistrationManager,
                orderPlaceInQueueManager,
                metricReporter);
        }

        /// <summary>
        /// Registers the symbol first. Next come the shared size, speculation, comparator, price
        /// and volume managers, and only then the managers that were constructed on top of them, so
        /// the shared managers are updated before the managers built from them.
        /// </summary>
        public void AddSymbol(SymbolId symbolId)
        {
            Log.Debug("[TradingSupervisor.AddSymbol] Started. Symbol id is |{0}|.", symbolId);

            this._symbolRegistrationManager.AddSymbol(symbolId);
            this._orderSizeManager.AddSymbol(symbolId);
            this._orderSpeculationTypeManager.AddSymbol(symbolId);
            this._priceComparatorManager.AddSymbol(symbolId);
            this._priceCalculatorManager.AddSymbol(symbolId);
            this._volumeCalculatorManager.AddSymbol(symbolId);

            this._positionManager.AddSymbol(symbolId);
            this._tradingControlManager.AddSymbol(symbolId);
            this._domManager.AddSymbol(symbolId);
            this._orderRoutingManager.AddSymbol(symbolId);
            this._orderNotificationManager.AddSymbol(symbolId);
            this._orderPlaceInQueueManager.AddSymbol(symbolId);

            Log.Debug("[TradingSupervisor.AddSymbol] Finished. Symbol id is |{0}|.", symbolId);
        }

        /// <summary>
        /// Runs roughly in reverse of AddSymbol. The consumer managers drop the symbol first, then
        /// the suppression-distance, volume, price, comparator, size and speculation managers
        /// follow, and registration is removed last.
        /// </summary>
        public void RemoveSymbol(SymbolId symbolId)
        {
            Log.Debug("[TradingSupervisor.RemoveSymbol] Started. Symbol id is |{0}|.", symbolId);

            this._positionManager.RemoveSymbol(symbolId);
            this._tradingControlManager.RemoveSymbol(symbolId);
            this._domManager.RemoveSymbol(symbolId);
            this._orderRoutingManager.RemoveSymbol(symbolId);
            this._orderNotificationManager.RemoveSymbol(symbolId);
            this._orderPlaceInQueueManager.RemoveSymbol(symbolId);
            this._orderTypeSuppressionDistanceManager.RemoveSymbol(symbolId);
            this._volumeCalculatorManager.RemoveSymbol(symbolId);
            this._priceCalculatorManager.RemoveSymbol(symbolId);
            this._priceComparatorManager.RemoveSymbol(symbolId);
            this._orderSizeManager.RemoveSymbol(symbolId);
            this._orderSpeculationTypeManager.RemoveSymbol(symbolId);
            this._symbolRegistrationManager.RemoveSymbol(symbolId);

            Log.Debug("[TradingSupervisor.RemoveSymbol] Finished. Symbol id is |{0}|.", symbolId);
        }

        /// <summary>
        /// Uses the same ordering as AddSymbol. isNewSymbolEntered is passed only to the order-size
        /// and speculation-type managers; the rest receive just the id.
        /// </summary>
        public void ReplaceSymbol(SymbolId symbolId, bool isNewSymbolEntered)
        {
            Log.Debug("[TradingSupervisor.ReplaceSymbol] Started. Symbol id is |{0}|.", symbolId);

            this._symbolRegistrationManager.ReplaceSymbol(symbolId);

            this._orderSizeManager.ReplaceSymbol(symbolId, isNewSymbolEntered);
            this._orderSpeculationTypeManager.ReplaceSymbol(symbolId, isNewSymbolEntered);

            this._priceComparatorManager.ReplaceSymbol(symbolId);
            this._priceCalculatorManager.ReplaceSymbol(symbolId);
            this._volumeCalculatorManager.ReplaceSymbol(symbolId);
            this._orderTypeSuppressionDistanceManager.ReplaceSymbol(symbolId);

            this._positionManager.ReplaceSymbol(symbolId);
            this._tradingControlManager.ReplaceSymbol(symbolId);
            this._domManager.ReplaceSymbol(symbolId);
            this._orderRoutingManager.ReplaceSymbol(symbolId);
            this._orderNotificationManager.ReplaceSymbol(symbolId);
            this._orderPlaceInQueueManager.ReplaceSymbol(symbolId);

            Log.Debug("[TradingSupervisor.ReplaceSymbol] Finished. Symbol id is |{0}|.", symbolId);
        }

        /// <summary>
        /// The manager that owns the type creates the id. The id is recorded here so later calls
        /// that carry only the id can be routed back to that manager.
        /// </summary>
        public TradingEntityId AddTradingEntity(TradingEntityType tradingEntityType)
        {
            Log.Debug("[TradingSupervisor.AddTradingEntity] Started. Trading entity type is {0}.", tradingEntityType);

            // Checked before the add. When the registry is empty, this entity becomes the first
            // trading column, and the dependent managers hear about the transition once, before
            // the entity exists. For example, adding to an empty map calls
            // onHasTradingColumnsChanged, while adding a second entity does not.
            if(this._tradingEntityIdToTradingEntityTypeMap.Count == 0)
            {
                this.onHasTradingColumnsChanged();
            }

            TradingEntityId tradingEntityId = this.getTradingManager(tradingEntityType).AddTradingEntity(tradingEntityType);
            // Dictionary.Add throws ArgumentException if the manager returns an id that is already
            // recorded; in that case the metric is not reported.
            this._tradingEntityIdToTradingEntityTypeMap.Add(tradingEntityId, tradingEntityType);
            this._metricReporter.ReportAddTradingEntity(tradingEntityType.ToString());

            Log.Debug("[TradingSupervisor.AddTradingEntity] Finished. Trading entity type is {0}. Trading entity id is |{1}|.",
                tradingEntityType, tradingEntityId);

            return tradingEntityId;
        }

        public void RemoveTradingEntity(TradingEntityId tradingEntityId)
        {
            Log.Debug("[TradingSupervisor.RemoveTradingEntity] Started. Trading entity id is |{0}|.", tradingEntityId);
            
            // The indexer throws KeyNotFoundException for an unknown id before any manager is
            // touched.
            TradingEntityType tradingEntityType = this._tradingEntityIdToTradingEntityTypeMap[tradingEntityId];
            this.getTradingManager(tradingEntityType).RemoveTradingEntity(tradingEntityId);
            // The entry is removed from the registry only after the manager has dropped the
            // entity, so if the manager throws, the entry stays.
            this._tradingEntityIdToTradingEntityTypeMap.Remove(tradingEntityId);

            // Mirrors AddTradingEntity: when the last entity goes, the count reaches zero and the
            // transition is announced once.
            if(this._tradingEntityIdToTradingEntityTypeMap.Count == 0)
            {
                this.onHasTradingColumnsChanged();
            }

            Log.Debug("[TradingSupervisor.RemoveTradingEntity] Finished. Trading entity id is |{0}|.", tradingEntityId);
        }

        /// <summary>
        /// The price calculator and suppression-distance manager first process the DOM depth
        /// change. Then each output-owning manager brings its per-symbol outputs in line, so they
        /// work from the updated depth.
        /// </summary>
        public void SynchronizeOutputsCount(SymbolId symbolId)
        {
            Log.Debug("[TradingSupervisor.SynchronizeOutputsCount] Started. Symbol id is |{0}|.", symbolId);

            this._priceCalculatorManager.ProcessDomDepthChange(symbolId);
            this._orderTypeSuppressionDistanceManager.ProcessDomDepthChange(symbolId);
            this._tradingControlManager.SynchronizeOutputsCount(symbolId);
            this._domManager.SynchronizeOutputsCount(symbolId);
            this._orderRoutingManager.SynchronizeOutputsCount(symbolId);
            this._orderNotificationManager.SynchronizeOutputsCount(symbolId);
            this._orderPlaceInQueueManager.SynchronizeOutputsCount(symbolId);

            Log.Debug("[TradingSupervisor.SynchronizeOutputsCount] Finished. Symbol id is |{0}|.", symbolId);
        }

        /// <summary>
        /// Uses two lookups. The registry maps id to type, throwing KeyNotFoundException for an
        /// unknown id, and then the routing table maps type to manager. T is the output class the
        /// caller expects.
        /// </summary>
        public T GetTradingOutput<T>(TradingEntityId tradingEntityId, SymbolId symbolId, int distance) where T : class
        {
            Log.Debug("[TradingSupervisor.GetOutput] Started. Trading entity id is |{0}|. Symbol id is |{1}|. Distance is {2}.",
                tradingEntityId, symbolId, distance);

            TradingEntityType tradingEntityType = this._tradingEntityIdToTradingEntityTypeMap[tradingEntityId];
            T result = this.getTradingManager(tradingEntityType).GetTradingOutput<T>(symbolId, tradingEntityId, distance);

            Log.Debug("[TradingSupervisor.GetOutput] Finished. Trading entity type is {0}.", tradingEntityType);
            return result;
        }

        /// <summary>
        /// Pass-through to the suppression-distance manager, which has no entity ids of its own and
        /// is keyed only by symbol.
        /// </summary>
        public IOrderTypeSuppressionDistanceOutput GetOrderTypeSuppressionDistanceOutput(SymbolId symbolId) {
            Log.Debug("[TradingSupervisor.GetOrderTypeSuppressionDistanceOutput] Started. Symbol id is |{0}|.", symbolId);

            IOrderTypeSuppressionDistanceOutput result =
                this._orderTypeSuppressionDistanceManager.GetOrderTypeSuppressionDistanceOutput(symbolId);

            Log.Debug("[TradingSupervisor.GetOrderTypeSuppressionDistanceOutput] Finished.");
            return result;
        }

        /// <summary>
        /// Pass-through; the manager takes the symbol before the price type.
        /// </summary>
        public IContractCustomPriceCalculator GetPriceCalculator(SymbolId symbolId, PriceType priceType)
        {
            return this._priceCalculatorManager.GetContractPriceCalculator(symbolId, priceType);
        }

        /// <summary>
        /// Pass-through to the cumulative-volume calculator for the symbol and price type.
        /// </summary>
        public IVolumeCalculator GetVolumeCalculator(SymbolId symbolId, PriceType priceType)
        {
            return this._volumeCalculatorManager.GetCustomPriceCumulativeVolumeCalculator(symbolId, priceType);
        }

        /// <summary>
        /// Unlike the indexer lookups elsewhere, an unknown id is reported through Verify with its
        /// own message.
        /// </summary>
        public TradingEntityType GetTradingEntityType(TradingEntityId tradingEntityId)
        {
            TradingEntityType tradingEntityType;
            if(!this._tradingEntityIdToTradingEntityTypeMap.TryGetValue(tradingEntityId, out tradingEntityType))
            {
                QUAREVIAUtils.Verify(false, "Trading entity type for trading entity id {0} is not defined.", tradingEntityId);
            }
            return tradingEntityType;
        }

        /// <summary>
        /// Cast on every read; an InvalidCastException results if the price calculator given to
        /// initialize does not implement IMonitorVolumeProvider.
        /// </summary>
        public IMonitorVolumeProvider VolumeProvider
        {
            get { return (IMonitorVolumeProvider)_priceCalculatorManager; }
        }

        public IOrderFilterFactory OrderFilterFactory
        {
            get { return _orderFilterFactory; }
        }

        /// <summary>
        /// Registration goes first, then the price calculator and suppression-distance manager,
        /// then the managers that consume them.
        /// </summary>
        public void OnTradingEnablementChanged()
        {
            Log.Debug("[TradingSupervisor.OnTradingEnablementChanged] Started.");

            this._symbolRegistrationManager.OnTradingEnablementChanged();

            this._priceCalculatorManager.OnTradingEnablementChanged();
            this._orderTypeSuppressionDistanceManager.OnTradingEnablementChanged();

            this._positionManager.OnTradingEnablementChanged();
            this._tradingControlManager.OnTradingEnablementChanged();
            this._domManager.OnTradingEnablementChanged();
            this._orderRoutingManager.OnTradingEnablementChanged();
            this._orderNotificationManager.OnTradingEnablementChanged();
            this._orderPlaceInQueueManager.OnTradingEnablementChanged();

            Log.Debug("[TradingSupervisor.OnTradingEnablementChanged] Finished.");
        }

        /// <summary>
        /// Reads the account from the enablements holder rather than from a parameter, so the
        /// holder must already hold the new account. If an OrdPosTrkException escapes while the
        /// account is applied, every manager is re-notified with the empty account's id and the
        /// exception is wrapped and rethrown, so the managers do not stay on a half-applied
        /// account.
        /// </summary>
        public void OnTradingAccountChanged()
        {
            try
            {
                AccountId accountId = this._tradingEnablementsHolder.AccountId;

                ExceptionUtils.VerifyArgumentNotNull(accountId, "accountId");

                Log.Info("[TradingSupervisor.SetTradingAccount] Started. AccountData: {0}.", accountId);

                this.setTradingAccountData(accountId);

                Log.Info("[TradingSupervisor.SetTradingAccount] Finished.");
            }
            catch(OrdPosTrkException x)
            {
                // Repeats the full notification pass with the empty account's id; that pass raises
                // ModelDataChanged as well.
                this.setTradingAccountData(AccountData.Empty.AccountId);

                throw ExceptionUtils.CreateAndLog(x, "TradingSupervisor", "OnTradingAccountChanged",
                    "OrdPosTrkException happened during account setting.");
            }
        }

        /// <summary>
        /// Returns the dictionary's live key collection, not a copy. It reflects later adds and
        /// removes, and enumerating it while entities are added or removed throws
        /// InvalidOperationException.
        /// </summary>
        public ICollection<TradingEntityId> GetTradingEntityIds()
        {
            return this._tradingEntityIdToTradingEntityTypeMap.Keys;
        }

        /// <summary>
        /// Unpacks price type and side from placeOrderInfo; the routing manager builds the
        /// sweep-limit info for that distance.
        /// </summary>
        public PlaceDefaultOrderInfo GetSweepLimitPlaceDefaultOrderInfo(SymbolId symbolId, int distance, PlaceOrderInfo placeOrderInfo)
        {
            ExceptionUtils.VerifyArgumentNotNull(placeOrderInfo, "placeOrderInfo");

            PlaceDefaultOrderInfo info = this._orderRoutingManager.GetSweepLimitPlaceDefaultOrderInfo(
                placeOrderInfo.PriceType, placeOrderInfo.OrderSide, symbolId, distance);

            return info;
        }

        /// <summary>
        /// Reads the symbol's current speculation type and fill effect at call time, so a change
        /// made through SetOrderSpeculationType or SetOrderFillEffect affects the next placement
        /// data.
        /// </summary>
        public OrderPlacementData GetOrderPlacementData(SymbolId symbolId, PlaceDefaultOrderInfo orderInfo, int distance)
        {
            OrderSpeculationType speculationType = this._orderSpeculationTypeManager.GetOrderSpeculationType(symbolId);
            OrderFillEffect fillEffect = this._orderSpeculationTypeManager.GetOrderFillEffect(symbolId);

            OrderPlacementData result = this._orderRoutingManager.GetOrderPlacementData(symbolId, orderInfo, distance, speculationType, fillEffect);
            return result;
        }

        /// <summary>
        /// An id missing from the registry is ignored without a message, unlike most id-based
        /// methods here. Only the two market-label types are accepted: BuyMarketLabel maps to Buy
        /// and SellMarketLabel maps to Sell.
        /// </summary>
        public void PlaceMarketOrder(TradingEntityId tradingEntityId, SymbolId symbolId,
            bool useSecondDefaultOrderSize)
        {
            TradingEntityType tradingEntityType;
            if(!this._tradingEntityIdToTradingEntityTypeMap.TryGetValue(tradingEntityId, out tradingEntityType))
            {
                return;
            }

            QUAREVIAUtils.Verify(tradingEntityType == TradingEntityType.BuyMarketLabel ||
                    tradingEntityType == TradingEntityType.SellMarketLabel,
                "Invalid trading entity type: {0}.", tradingEntityType);

            OrderSide side = tradingEntityType == TradingEntityType.BuyMarketLabel
                ? OrderSide.Buy
                : OrderSide.Sell;

            // getOrderSize picks the primary side size or the secondary default and requires it to
            // be positive before anything is routed.
            decimal orderSize = this.getOrderSize(symbolId, side, useSecondDefaultOrderSize);

            OrderSpeculationType speculationType = this._orderSpeculationTypeManager.GetOrderSpeculationType(symbolId);
            OrderFillEffect fillEffect = this._orderSpeculationTypeManager.GetOrderFillEffect(symbolId);

            this._orderRoutingManager.PlaceMarketOrder(symbolId, side, orderSize, speculationType, fillEffect);
        }

        /// <summary>
        /// Speculation type and fill effect are read fresh here, as in GetOrderPlacementData, and
        /// passed with the given info to the routing manager.
        /// </summary>
        public void PlaceDefaultOrder(PlaceDefaultOrderInfo placeOrderInfo, SymbolId symbolId, int distance)
        {
            OrderSpeculationType speculationType = this._orderSpeculationTypeManager.GetOrderSpeculationType(symbolId);
            OrderFillEffect fillEffect = this._orderSpeculationTypeManager.GetOrderFillEffect(symbolId);

            this._orderRoutingManager.PlaceDefaultOrder(symbolId, placeOrderInfo, distance, speculationType, fillEffect);
        }

        /// <summary>
        /// Returns null when the id is unknown or the entity type has no price type. The side comes
        /// from the trading control manager under the given side mode, and the price type comes
        /// from getPriceType; for example, BestAskVolumeLabel gives LastTradeBidAskPair.
        /// </summary>
        public PlaceOrderInfo GetPlaceOrderInfo(TradingEntityId tradingEntityId, SymbolId symbolId, OrderSideMode orderSideMode)
        {
            TradingEntityType tradingEntityType;
            if(!this._tradingEntityIdToTradingEntityTypeMap.TryGetValue(tradingEntityId, out tradingEntityType))
            {
                return null;
            }

            OrderSide orderSide = this._tradingControlManager.GetOrderSide(tradingEntityType, symbolId, orderSideMode);
            PriceType priceType = getPriceType(tradingEntityType);

            if(priceType == PriceType.Invalid)
            {
                return null;
            }

            PlaceOrderInfo result = new PlaceOrderInfo(priceType, orderSide);
            return result;
        }

        public PlaceDefaultOrderInfo GetPlaceDefaultOrderInfo(SymbolId symbolId, PlaceOrderInfo placeOrderInfo, int distance)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(placeOrderInfo, "placeOrderInfo");

            // The trading control manager chooses the default order type from the drop distance,
            // price type and side.
            DefaultOrderType defaultOrderType = this._tradingControlManager.GetDefaultOrderTypeForOrderPlacementByDragDrop(
                symbolId, distance, placeOrderInfo.PriceType, placeOrderInfo.OrderSide);

            // The primary size is always used here; an unsupported order type comes back as null
            // from the overload below.
            return this.GetPlaceDefaultOrderInfo(
                defaultOrderType, symbolId, placeOrderInfo, false);
        }

        /// <summary>
        /// Only BestBidLimit, BestAskLimit and CurrentBidLimit are built. Any other type logs a
        /// warning and returns null, so callers must handle null.
        /// </summary>
        public PlaceDefaultOrderInfo GetPlaceDefaultOrderInfo(DefaultOrderType orderType, SymbolId symbolId,
            PlaceOrderInfo placeOrderInfo, bool useSecondDefaultOrderSize)
        {
            if(orderType == DefaultOrderType.BestBidLimit ||
                orderType == DefaultOrderType.BestAskLimit ||
                orderType == DefaultOrderType.CurrentBidLimit)
            {
                return this.createPlaceDefaultOrderInfo(
                    orderType, symbolId, placeOrderInfo, useSecondDefaultOrderSize);
            }

            Log.Warn("[TradingSupervisor.GetPlaceDefaultOrderInfo] : Attempt to create order placement info for unsupported type of order {0}.", orderType);
            return null;
        }

        /// <summary>
        /// Strict variant. The id must be registered, and the output, its Value and Value.Value
        /// must all be non-null, as checked by getOrderValueOutput. The ReadOnlyCollection wraps
        /// OrderStates rather than copying it.
        /// </summary>
        public ReadOnlyCollection<IOrderState> GetOrderStates(TradingEntityId tradingEntityId,
            SymbolId symbolId, int distance)
        {
            OrderValueOutputBase orderNotificationInformation = this.getOrderValueOutput<OrderValueOutputBase>(tradingEntityId, symbolId, distance);
            return new ReadOnlyCollection<IOrderState>(orderNotificationInformation.OrderStates);
        }

        /// <summary>
        /// Same checks as GetOrderStates, but the notification output is requested as
        /// MarketOrderValueOutput and its inside-market order states are wrapped.
        /// </summary>
        public ReadOnlyCollection<IOrderState> GetInsideMarketOrderStates(TradingEntityId tradingEntityId,
            SymbolId symbolId, int distance)
        {
            MarketOrderValueOutput marketOrderNotificationInformation = this.getOrderValueOutput<MarketOrderValueOutput>(tradingEntityId, symbolId, distance);
            return new ReadOnlyCollection<IOrderState>(marketOrderNotificationInformation.InsideMarketOrderStates);
        }

        /// <summary>
        /// Lenient variant. It skips the registry check and the nested null checks, and returns
        /// null when the notification manager has no output for that symbol, id and distance.
        /// </summary>
        public ReadOnlyCollection<IOrderState> TryGetOrderStates(TradingEntityId tradingEntityId,
            SymbolId symbolId, int distance)
        {
            OrderValueOutputBase orderValueOutput = 
                _orderNotificationManager.GetTradingOutput<OrderValueOutputBase>(symbolId, tradingEntityId, distance);
            
            return orderValueOutput != null
                ? new ReadOnlyCollection<IOrderState>(orderValueOutput.OrderStates)
                : null;
        }

        /// <summary>
        /// Same lookup as TryGetOrderStates; it returns the output's newest order, or null when
        /// there is no output.
        /// </summary>
        public IOrderState TryGetNewestOrderState(TradingEntityId tradingEntityId, SymbolId symbolId, int distance)
        {
            var orderValueOutput = _orderNotificationManager.GetTradingOutput<OrderValueOutputBase>(
                symbolId,
                tradingEntityId,
                distance);

            return orderValueOutput != null
                ? orderValueOutput.NewestOrder
                : null;
        }

        public void ModifyOrder(SymbolId symbolId, IOrderState order, double? newPrice, decimal? newSize,
            OrderModificationType orderModificationType)
        {
            // Rejects a new size of exactly zero only. A null newSize compares unequal to zero
            // under lifted decimal comparison and passes through to the routing manager.
            if(newSize == 0)
            {
                throw ExceptionUtils.CreateAndLog("TradingSupervisor", "ModifyOrder", "Cannot modify order size to zero for symbol {0} and user action {1}, use cancel method if you need or provider new valid order size.", symbolId, orderModificationType);
            }

            // The user action is mapped to an interface id first; that mapping throws for an
            // unmapped action before the routing manager is called.
            this._orderRoutingManager.ModifyOrder(symbolId, order, newPrice, newSize, convertFromUserAction(orderModificationType));
        }

        /// <summary>
        /// Cancels each order state of the entity's output one at a time through the overload
        /// below. That overload logs MonitorModelException instead of rethrowing, so one failed
        /// cancel does not stop the rest.
        /// </summary>
        public void CancelOrder(TradingEntityId tradingEntityId, SymbolId symbolId, int distance,
            OrderCancellationType orderCancellationType)
        {
            OrderValueOutputBase orderNotificationInformation =
                this.getOrderValueOutput<OrderValueOutputBase>(tradingEntityId, symbolId, distance);

            foreach(IOrderState orderState in orderNotificationInformation.OrderStates)
            {
                this.CancelOrder(symbolId, orderState, orderCancellationType);
            }
        }

        /// <summary>
        /// Only MonitorModelException is caught, and the log message reads the placed order's
        /// client id and type. Other exceptions propagate to the caller.
        /// </summary>
        public void CancelOrder(SymbolId symbolId, IOrderState orderState, OrderCancellationType orderCancellationType)
        {
            try
            {
                this._orderRoutingManager.CancelOrder(symbolId, orderState, convertFromUserAction(orderCancellationType));
            }
            catch(MonitorModelException x)
            {
                OrderPlacementData order = orderState.PlacedOrder;
                Log.Error(x, "[TradingSupervisor.Cancel] Cannot cancel order: {0} {1}.",
                            order.ClientId, order.Type);
            }
        }

        /// <summary>
        /// A Buy side reads the size stored under BaseOrderSizeLabel, and any other side reads
        /// QuoteOrderSizeLabel. The false flag is the same parameter that SetNextCustomOrderSize
        /// passes as true.
        /// </summary>
        public decimal GetOrderSize(SymbolId symbolId, OrderSide orderSide)
        {
            TradingEntityType tradingEntityType = orderSide == OrderSide.Buy
                                                              ? TradingEntityType.BaseOrderSizeLabel
                                                              : TradingEntityType.QuoteOrderSizeLabel;
            return this._orderSizeManager.GetOrderSize(symbolId, tradingEntityType, false);
        }

        /// <summary>
        /// The entity's type selects which stored size the manager increments and formats; an
        /// unknown id is reported through Verify before the indexer runs.
        /// </summary>
        public string IncrementAndFormatOrderSize(TradingEntityId tradingEntityId, SymbolId symbolId, string currentOrderSizeText, int increaseDistance)
        {
            QUAREVIAUtils.Verify(this._tradingEntityIdToTradingEntityTypeMap.ContainsKey(tradingEntityId),
                    "Incorrect trading entity id: {0}.", tradingEntityId);
            TradingEntityType orderType = this._tradingEntityIdToTradingEntityTypeMap[tradingEntityId];

            return this._orderSizeManager.IncrementAndFormatOrderSize(symbolId, orderType, currentOrderSizeText,
                                                                      increaseDistance);
        }

        /// <summary>
        /// The raw text goes to the size manager for the entity's type, and the manager's boolean
        /// result is returned unchanged.
        /// </summary>
        public bool SetOrderSize(TradingEntityId tradingEntityId, SymbolId symbolId, string orderSizeText)
        {
            QUAREVIAUtils.Verify(this._tradingEntityIdToTradingEntityTypeMap.ContainsKey(tradingEntityId),
                    "Incorrect trading entity id: {0}.", tradingEntityId);
            TradingEntityType tradingEntityType = this._tradingEntityIdToTradingEntityTypeMap[tradingEntityId];

            return this._orderSizeManager.SetOrderSize(symbolId, tradingEntityType, orderSizeText);
        }

        public decimal GetDefaultOrderSize(SymbolId symbolId)
        {
            return this._orderSizeManager.GetDefaultOrderSize(symbolId);
        }

        public void SetOrderSpeculationType(SymbolId symbolId, OrderSpeculationType orderSpeculationType)
        {
            this._orderSpeculationTypeManager.SetOrderSpeculationType(symbolId, orderSpeculationType);
        }

        public IEnumerable<OrderFillEffect> GetAvailableOrderFillEffectValues(SymbolId symbolId)
        {
            return this._orderSpeculationTypeManager.GetAvailableOrderFillEffectValues(symbolId);
        }

        public void SetOrderFillEffect(SymbolId symbolId, OrderFillEffect fillEffect)
        {
            this._orderSpeculationTypeManager.SetOrderFillEffect(symbolId, fillEffect);
        }

        public void UpdateDefaultOrderSize()
        {
            this._orderSizeManager.UpdateDefaultOrderSize();
        }

        /// <summary>
        /// Resets every registered order-size entity, both base and quote labels, for the symbol,
        /// and skips other types. It walks the live key collection, so resetting must not add or
        /// remove entities, or enumeration would throw.
        /// </summary>
        public void ResetOrderSize(SymbolId symbolId)
        {
            foreach(TradingEntityId tradingEntityId in GetTradingEntityIds())
            {
                TradingEntityType tradingEntityType = GetTradingEntityType(tradingEntityId);
                if(tradingEntityType == TradingEntityType.QuoteOrderSizeLabel ||
                   tradingEntityType == TradingEntityType.BaseOrderSizeLabel)
                {
                    ResetOrderSize(tradingEntityId, symbolId);
                }
            }
        }

        /// <summary>
        /// The entity's type chooses which stored size the manager resets; an unknown id is
        /// reported through Verify.
        /// </summary>
        public void ResetOrderSize(TradingEntityId tradingEntityId, SymbolId symbolId)
        {
            QUAREVIAUtils.Verify(this._tradingEntityIdToTradingEntityTypeMap.ContainsKey(tradingEntityId),
                    "Incorrect trading entity id: {0}.", tradingEntityId);
            TradingEntityType tradingEntityType = this._tradingEntityIdToTradingEntityTypeMap[tradingEntityId];

            this._orderSizeManager.ResetOrderSize(symbolId, tradingEntityType);
        }

        /// <summary>
        /// Reads the size with the flag set to true and writes it back as the entity's current size
        /// through SetOrderSize.
        /// </summary>
        public void SetNextCustomOrderSize(TradingEntityId tradingEntityId, SymbolId symbolId)
        {
            QUAREVIAUtils.Verify(this._tradingEntityIdToTradingEntityTypeMap.ContainsKey(tradingEntityId),
                "Incorrect trading entity id: {0}.", tradingEntityId);
            TradingEntityType tradingEntityType = this._tradingEntityIdToTradingEntityTypeMap[tradingEntityId];

            this._orderSizeManager.SetOrderSize(
                symbolId, tradingEntityType,
                this._orderSizeManager.GetOrderSize(symbolId, tradingEntityType, true));
        }

        /// <summary>
        /// The current speculation type is passed along. A MonitorModelException is logged and not
        /// rethrown, so callers see a normal return; other exceptions propagate.
        /// </summary>
        public void LiquidatePosition(SymbolId symbolId)
        {
            try
            {
                OrderSpeculationType speculationType = this._orderSpeculationTypeManager.GetOrderSpeculationType(symbolId);
                this._positionModificationManager.LiquidatePosition(symbolId, speculationType);
            }
            catch(MonitorModelException x)
            {
                Log.Error(x, "[TradingSupervisor.LiquidatePosition] Failed to liquidate position for symbol: {0}.", symbolId);
            }
        }

        /// <summary>
        /// Pass-through; the manager takes symbol before price type and returns its own success
        /// flag.
        /// </summary>
        public bool SetCustomPrice(PriceType priceType, SymbolId symbolId, string value)
        {
            return this._priceCalculatorManager.SetCustomPrice(symbolId, priceType, value);
        }

        public CustomPriceData GetPriceAtDistanceFromCurrent(SymbolId symbolId, PriceType priceType,
            double? currentDecimalPrice, int priceDeltaInDistanceSteps)
        {
            // The delta is counted in distance steps from currentDecimalPrice; all of the
            // arithmetic happens in the price calculator manager.
            return this._priceCalculatorManager.GetPriceAtDistanceFromCurrent(
                symbolId, priceType, currentDecimalPrice, priceDeltaInDistanceSteps);
        }

        public void ResetCustomPrice(PriceType priceType, SymbolId symbolId)
        {
            this._priceCalculatorManager.ResetCustomPrice(symbolId, priceType);
        }

        /// <summary>
        /// Clears custom prices across all symbols and price types in one call.
        /// </summary>
        public void ResetCustomPrices()
        {
            this._priceCalculatorManager.ResetAllCustomPrices();
        }

        /// <summary>
        /// Both managers that depend on DOM layout are told, calculator first, in the same order as
        /// in SynchronizeOutputsCount.
        /// </summary>
        public void ProcessDomCompressionModeChange(SymbolId symbolId)
        {
            this._priceCalculatorManager.ProcessDomCompressionModeChange(symbolId);
            this._orderTypeSuppressionDistanceManager.ProcessDomCompressionModeChange(symbolId);
        }

        /// <summary>
        /// Only the suppression-distance manager reacts to text still being edited; SetCustomPrice
        /// stores a committed value separately.
        /// </summary>
        public void ProcessCustomPriceEditing(PriceType priceType, SymbolId symbolId, string newPriceAsString)
        {
            this._orderTypeSuppressionDistanceManager.ProcessCustomPriceEditing(priceType, symbolId, newPriceAsString);
        }

        /// <summary>
        /// Same pattern as LiquidatePosition: the current speculation type is read, and a
        /// MonitorModelException is logged rather than rethrown.
        /// </summary>
        public void ReversePosition(SymbolId symbolId)
        {
            try
            {
                OrderSpeculationType speculationType = this._orderSpeculationTypeManager.GetOrderSpeculationType(symbolId);
                this._positionModificationManager.ReversePosition(symbolId, speculationType);
            }
            catch(MonitorModelException x)
            {
                Log.Error(x, "[TradingSupervisor.ReversePosition] Failed to reverse position for symbol: {0}.", symbolId);
            }
        }

        public bool IsOrderTypeInverted(SymbolId symbolId)
        {
            return this._tradingControlManager.IsOrderTypeInverted(symbolId);
        }

        public bool CanTrade(SymbolId symbolId, OrderSide orderSide, int distance)
        {
            return this._tradingControlManager.CanTrade(symbolId, orderSide, distance);
        }

        /// <summary>
        /// Raised after connection-status and account changes, and whenever the trading control
        /// manager raises its own ModelDataChanged.
        /// </summary>
        public event EventHandler<EventArgs> ModelDataChanged;

        /// <summary>
        /// Stored in the trading control manager; this property only forwards.
        /// </summary>
        public ButtonNameMode ButtonNameMode
        {
            get { return this._tradingControlManager.ButtonNameMode; }
            set { this._tradingControlManager.ButtonNameMode = value; }
        }

        public SpecificButtonNameMode SpecificButtonNameMode
        {
            get { return this._tradingControlManager.SpecificButtonNameMode; }
            set { this._tradingControlManager.SpecificButtonNameMode = value; }
        }

        /// <summary>
        /// Stored in the notification manager; this property only forwards.
        /// </summary>
        public bool WorkingOrdersForAllAccountsMode
        {
            get { return this._orderNotificationManager.WorkingOrdersForAllAccountsMode; }
            set { this._orderNotificationManager.WorkingOrdersForAllAccountsMode = value; }
        }

        /// <summary>
        /// Registration goes first, then the dependent managers. Listeners of ModelDataChanged are
        /// told only after every listed manager has processed the status.
        /// </summary>
        public void OnTradingConnectionStatusChanged()
        {
            this._symbolRegistrationManager.OnTradingConnectionStatusChanged();

            this._positionManager.OnTradingConnectionStatusChanged();
            this._domManager.OnTradingConnectionStatusChanged();
            this._orderNotificationManager.OnTradingConnectionStatusChanged();
            this._orderTypeSuppressionDistanceManager.OnTradingConnectionStatusChanged();
            this._tradingControlManager.OnTradingConnectionStatusChanged();
            this._orderPlaceInQueueManager.OnTradingConnectionStatusChanged();

            this.raiseModelDataChangedEvent();
        }

        public void OnInstrumentEnablementReceived(bool instrumentEnablementNotificationsReceived)
        {
            // The flag is forwarded as received to the trading control manager.
            this._tradingControlManager.SetInstrumentEnablementNotificationsReceived(instrumentEnablementNotificationsReceived);
        }

        public void OnContractRootSettingsReceived()
        {
            // Only the speculation-type manager is told that contract root settings have arrived.
            this._orderSpeculationTypeManager.SetContractRootSettingsReceived();
        }

        /// <summary>
        /// Forwarded to the DOM manager, which owns the implied-volume entity types.
        /// </summary>
        public void SetToRequestImpliedVolume(bool toRequestImpliedVolume)
        {
            this._domManager.SetToRequestImpliedVolume(toRequestImpliedVolume);
        }

        public void SetToRequestTradeStatus(bool requestTradeStatus)
        {
            this._domManager.SetToRequestTradeStatus(requestTradeStatus);
        }

        /// <summary>
        /// Three preconditions are checked in order: order placement is enabled; trading is
        /// possible (enabled, valid account, trading columns present) and the symbol is enabled;
        /// and the symbol is known to the supervisor. The full symbol text and the holder's current
        /// account are then sent, and an OrdPosTrkException is wrapped and rethrown.
        /// </summary>
        public void SendRfqRequest(SymbolId symbolId)
        {
            ExceptionUtils.Verify(this._tradingEnablementsHolder.IsOrderPlacementEnabled, "Order placement is not enabled.");
            ExceptionUtils.Verify(isTradingPossible() && this._tradingEnablementsHolder.IsSymbolEnabled(symbolId), "Trading is not enabled.");
            ExceptionUtils.Verify(this._symbolSupervisor.GetSymbolIds().Contains(symbolId), "Symbol with specified symbol id was not found.");

            string fullSymbol = this._symbolSupervisor.GetSymbolSpecification(symbolId).FullSymbol;
            AccountId accountId = this._tradingEnablementsHolder.AccountId;
            
            try
            {
                this._ordPosTrkAdapter.OrderManagementProvider.SendRfqRequest(fullSymbol, accountId);
            }
            catch (OrdPosTrkException x)
            {
                throw ExceptionUtils.CreateAndLog(x, "TradingSupervisor", "SendRfqRequest",
                    "Exception during seding RFQ request for symbol: {0}, accountId: {1}.", fullSymbol, accountId);
            }
        }

        /// <summary>
        /// Only the place-in-queue manager is notified of enablement changes through this method.
        /// </summary>
        public void OnEnablementChanged()
        {
            this._orderPlaceInQueueManager.OnEnablementChanged();
        }

        /// <summary>
        /// Only the place-in-queue manager is notified of trading preference changes.
        /// </summary>
        public void OnTradingPreferencesChanged()
        {
            this._orderPlaceInQueueManager.OnTradingPreferencesChanged();
        }

        /// <summary>
        /// The two managers this class subscribed to are unsubscribed before they are disposed, so
        /// their events no longer reach this object. Each field handled here is set to null, so a
        /// second Dispose skips them all.
        /// </summary>
        public void Dispose()
        {
            if(this._orderRoutingManager != null)
            {
                this._orderRoutingManager.ReadyForTrading -= this.onReadyForTrading;
                this._orderRoutingManager.Dispose();
                this._orderRoutingManager = null;
            }

            dispose(ref this._orderNotificationManager);

            if(this._tradingControlManager != null)
            {
                this._tradingControlManager.ModelDataChanged -= this.onTradingControlManagerModelDataChanged;
                this._tradingControlManager.Dispose();
                this._tradingControlManager = null;
            }

            dispose(ref this._orderTypeSuppressionDistanceManager);
            dispose(ref this._domManager);
            dispose(ref this._orderSizeManager);
            dispose(ref this._priceCalculatorManager);
            dispose(ref this._symbolRegistrationManager);
            dispose(ref this._orderSpeculationTypeManager);
        }

        /// <summary>
        /// Writes the version byte and then each manager's section; the byte tells Deserialize how
        /// many sections follow.
        /// </summary>
        public void Serialize(IBitWriter archive)
        {
            Log.Debug("[TradingSupervisor.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);

            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            archive.WriteByte(SERIALIZATION_VERSION);
            this.serializeRecentVersion(archive);

            Log.Debug("[TradingSupervisor.Serialize] Finished.");
        }

        /// <summary>
        /// Reads the version byte, then the sections that version contains: version 0 has five,
        /// version 1 adds speculation, and version 2 adds place-in-queue. For example, a version 1
        /// archive restores six sections and does not read into the place-in-queue manager, which
        /// keeps its current state.
        /// </summary>
        public void Deserialize(IBitReader archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            byte serializationActualVersion = archive.ReadByte();
            Log.Info("[TradingSupervisor.Deserialize] Started. Version: {0}.", serializationActualVersion);

            switch(serializationActualVersion)
            {
            case 0:
                this.deserializeVersion0(archive);
                break;
            case 1:
                this.deserializeVersion1(archive);
                break;
            case SERIALIZATION_VERSION:
                this.deserializeVersion2(archive);
                break;
            default:
                // Any other byte is reported through Verify with the version and the runtime type.
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", serializationActualVersion, this.GetType());
                break;
            }

            // Each known version clears the registry in deserializeVersion0 before the managers
            // load, so the pairs collected afterwards are added to an empty map.
            this.restoreTradingEntityIdToTradingEntityTypeMap();

            // Unlike AddTradingEntity, this runs only when the restored registry is non-empty.
            if(this._tradingEntityIdToTradingEntityTypeMap.Count > 0)
            {
                this.onHasTradingColumnsChanged();
            }

            Log.Info("[TradingSupervisor.Deserialize] Finished.");
        }

        /// <summary>
        /// True only when trading is enabled, the holder's account is valid and the holder reports
        /// trading columns; SendRfqRequest uses it.
        /// </summary>
        private bool isTradingPossible()
        {
            return this._tradingEnablementsHolder.IsTradingEnabled && this._tradingEnablementsHolder.AccountId.IsValid()
                   && this._tradingEnablementsHolder.HasTradingColumns;
        }

        /// <summary>
        /// Four actions map one to one. Anything else falls out of the switch, and the logged
        /// exception is thrown, so ModifyOrder never reaches the routing manager with an unmapped
        /// action.
        /// </summary>
        private static OrderModificationInterfaceId convertFromUserAction(OrderModificationType orderModificationType)
        {
            switch(orderModificationType)
            {
                case OrderModificationType.ChangePrice:
                    return OrderModificationInterfaceId.ChangePrice;
                case OrderModificationType.ChangeSize:
                    return OrderModificationInterfaceId.ChangeSize;
                case OrderModificationType.ChangeMinDisplayedSize:
                    return OrderModificationInterfaceId.ChangeMinDisplayedSize;
                case OrderModificationType.ChangeStopAndLimitPrices:
                    return OrderModificationInterfaceId.ChangeStopAndLimitPrices;
            }

            throw ExceptionUtils.CreateAndLog("TradingSupervisor", "convertFromUserAction",
                "Cannot define modify order interface id for user action: {0}", orderModificationType);
        }

        /// <summary>
        /// Six cancellation types map one to one; the default branch throws the logged exception
        /// for any other value.
        /// </summary>
        private static OrderCancellationInterfaceId convertFromUserAction(OrderCancellationType orderCancellationType)
        {
            switch(orderCancellationType)
            {
                case OrderCancellationType.CancelTop:
                    return OrderCancellationInterfaceId.CancelTopOrder;
                case OrderCancellationType.CancelAll:
                    return OrderCancellationInterfaceId.CancelAllOrders;
                case OrderCancellationType.Cleaning:
                    return OrderCancellationInterfaceId.Cleaning;
                case OrderCancellationType.ReplaceTop:
                    return OrderCancellationInterfaceId.ReplaceTopOrder;
                case OrderCancellationType.ReplaceAll:
                    return OrderCancellationInterfaceId.ReplaceAllOrders;
                case OrderCancellationType.CancelPending:
                    return OrderCancellationInterfaceId.CancelPending;
                default:
                    throw ExceptionUtils.CreateAndLog("TradingSupervisor", "convertFromUserAction",
                        "Cannot define cancel order interface id for user action: {0}", orderCancellationType);
            }
        }

        /// <summary>
        /// Builds the type-to-manager table: 22 position types, 9 trading-control types, 6 DOM
        /// types, 4 notification types and 2 place-in-queue types, 43 in all. It reads the manager
        /// fields, so initialize must assign them first. Dictionary.Add throws if a type is listed
        /// twice. These five managers are exactly the ones
        /// restoreTradingEntityIdToTradingEntityTypeMap queries, so a new entity type must go to
        /// one of them or be added there too.
        /// </summary>
        private void initializeTradingEntityTypeIdToTradingManagerMap()
        {
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionLabel, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionPnlLabel, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionComparedToPrevDayClosePnL, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionBoughtAveragePrice, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionSoldAveragePrice, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionNetAveragePrice, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionLiquidationFlattenString, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionPnlAsPercentageText, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionRealizedPnlText, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionUnrealizedPnlText, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionOpenPnlText, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionTickValueText, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionSignedTickText, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionNetPositionText, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionBoughtLargeOrderText, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionSoldLargeOrderText, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionBoughtAmountText, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionSoldAmountText, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionNetAmountText, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.WorkingBuyOrdersQtyText, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.WorkingSellOrdersQtyText, this._positionManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PositionRiskMarginText, this._positionManager);

            // SellMarketLabel and BuyMarketLabel are the only types PlaceMarketOrder accepts, and
            // both route here.
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.SellMarketLabel, this._tradingControlManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.BuyMarketLabel, this._tradingControlManager);            
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.BuyMarketSingleClickLabel, this._tradingControlManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.SellMarketSingleClickLabel, this._tradingControlManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.BaseOrderSizeLabel, this._tradingControlManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.QuoteOrderSizeLabel, this._tradingControlManager); 
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.InvertedLabel, this._tradingControlManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.ReversePositionLabel, this._tradingControlManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.PostOnlyImpactedOrdersText, this._tradingControlManager);

            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.BestBidPriceLabel, this._domManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.BestAskPriceLabel, this._domManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.BestBidVolumeLabel, this._domManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.BestAskVolumeLabel, this._domManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.BestBidImpliedVolumeLabel, this._domManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.BestAskImpliedVolumeLabel, this._domManager);

            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.WorkingBuy, this._orderNotificationManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.LastBuy, this._orderNotificationManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.WorkingSell, this._orderNotificationManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.LastSell, this._orderNotificationManager);

            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.WorkingBuyEstFillPosition, this._orderPlaceInQueueManager);
            this._tradingEntityTypeToTradingManagerMap.Add(TradingEntityType.WorkingSellEstFillPosition, this._orderPlaceInQueueManager);
        }

        /// <summary>
        /// An unmapped type is reported through Verify with the type in the message.
        /// </summary>
        private ITradingManager getTradingManager(TradingEntityType tradingEntityType)
        {
            ITradingManager tradingManager;
            if(!this._tradingEntityTypeToTradingManagerMap.TryGetValue(tradingEntityType, out tradingManager))
            {
                QUAREVIAUtils.Verify(false, "Trading manager for trading entity type {0} is not defined.", tradingEntityType);
            }

            return tradingManager;
        }

        /// <summary>
        /// The section order is the archive format. It must match deserializeVersion0 to
        /// deserializeVersion2 exactly, and a newer section can only be appended at the end.
        /// </summary>
        private void serializeRecentVersion(IBitWriter archive)
        {
            this._positionManager.Serialize(archive);
            this._orderSizeManager.Serialize(archive);
            this._tradingControlManager.Serialize(archive);
            this._domManager.Serialize(archive);
            this._orderNotificationManager.Serialize(archive);
            this._orderSpeculationTypeManager.Serialize(archive);
            this._orderPlaceInQueueManager.Serialize(archive);
        }

        /// <summary>
        /// Clears the registry first, then reads the five original sections in the order Serialize
        /// writes them.
        /// </summary>
        private void deserializeVersion0(IBitReader archive)
        {
            this._tradingEntityIdToTradingEntityTypeMap.Clear();

            this._positionManager.Deserialize(archive);
            this._orderSizeManager.Deserialize(archive);
            this._tradingControlManager.Deserialize(archive);
            this._domManager.Deserialize(archive);
            this._orderNotificationManager.Deserialize(archive);
        }

        /// <summary>
        /// Chained so version 1 reads all version 0 sections first, then its own appended
        /// speculation section.
        /// </summary>
        private void deserializeVersion1(IBitReader archive)
        {
            this.deserializeVersion0(archive);

            this._orderSpeculationTypeManager.Deserialize(archive);
        }

        /// <summary>
        /// Chained again: the version 1 sections come first, then the place-in-queue section.
        /// </summary>
        private void deserializeVersion2(IBitReader archive)
        {
            this.deserializeVersion1(archive);

            this._orderPlaceInQueueManager.Deserialize(archive);
        }

        /// <summary>
        /// Collects entity pairs from the five managers in the routing table: position, control,
        /// DOM, notification and place-in-queue. A duplicate id across managers makes
        /// Dictionary.Add throw.
        /// </summary>
        private void restoreTradingEntityIdToTradingEntityTypeMap()
        {
            this.restoreTradingEntityIdToTradingEntityTypeMap(this._positionManager.GetTradingEntityIdToTradingEntityTypeMap());
            this.restoreTradingEntityIdToTradingEntityTypeMap(this._tradingControlManager.GetTradingEntityIdToTradingEntityTypeMap());
            this.restoreTradingEntityIdToTradingEntityTypeMap(this._domManager.GetTradingEntityIdToTradingEntityTypeMap());
            this.restoreTradingEntityIdToTradingEntityTypeMap(this._orderNotificationManager.GetTradingEntityIdToTradingEntityTypeMap());
            this.restoreTradingEntityIdToTradingEntityTypeMap(this._orderPlaceInQueueManager.GetTradingEntityIdToTradingEntityTypeMap());
        }

        /// <summary>
        /// Each restored pair is also reported to the metric reporter, matching what
        /// AddTradingEntity does for a live addition.
        /// </summary>
        private void restoreTradingEntityIdToTradingEntityTypeMap(
            IEnumerable<TypedPair<TradingEntityId, TradingEntityType>> tradingEntityIdToTradingEntityTypePairs)
        {
            foreach(TypedPair<TradingEntityId, TradingEntityType> pair in tradingEntityIdToTradingEntityTypePairs)
            {
                this._tradingEntityIdToTradingEntityTypeMap.Add(pair.First, pair.Second);
                this._metricReporter.ReportAddTradingEntity(pair.Second.ToString());
            }
        }

        /// <summary>
        /// Order matters. Fields are assigned before the routing table is built, because the table
        /// copies the field values, and before the event subscriptions; the entity registry starts
        /// empty.
        /// </summary>
        private void initialize(
            IPositionManager positionManager,
            ITradingControlManager tradingControlManager,
            IDomManager domManager,
            IOrderSizeManager orderSizeManager,
            IOrderSpeculationTypeManager orderSpeculationTypeManager,
            IPriceComparatorManager priceComparatorManager,
            IPriceCalculatorManager priceCalculatorManager,
            IVolumeCalculatorManager volumeCalculatorManager,
            IOrderRoutingManager orderRoutingManager,
            IOrderNotificationManager orderNotificationManager,
            IPositionModificationManager positionModificationManager,
            IOrderFilterFactory orderFilterFactory,
            ITradingEnablementsHolder tradingEnablementsHolder,
            IOrderTypeSuppressionDistanceManager orderTypeSuppressionDistanceManager,
            ISymbolRegistrationManager symbolRegistrationManager,
            IOrderPlaceInQueueManager orderPlaceInQueueManager,
            IPortfolioMonitorMetricReporter metricReporter)
        {
            this._positionManager = positionManager;
            this._tradingControlManager = tradingControlManager;
            this._domManager = domManager;
            this._orderRoutingManager = orderRoutingManager;
            this._orderNotificationManager = orderNotificationManager;
            this._orderSizeManager = orderSizeManager;
            this._orderSpeculationTypeManager = orderSpeculationTypeManager;
            this._priceComparatorManager = priceComparatorManager;
            this._priceCalculatorManager = priceCalculatorManager;
            this._volumeCalculatorManager = volumeCalculatorManager;
            this._positionModificationManager = positionModificationManager;
            this._orderFilterFactory = orderFilterFactory;
            this._tradingEnablementsHolder = tradingEnablementsHolder;
            this._orderTypeSuppressionDistanceManager = orderTypeSuppressionDistanceManager;
            this._symbolRegistrationManager = symbolRegistrationManager;
            this._orderPlaceInQueueManager = orderPlaceInQueueManager;

            this._metricReporter = metricReporter;

            // Relays trading control changes to this class's ModelDataChanged; Dispose detaches
            // it.
            this._tradingControlManager.ModelDataChanged += this.onTradingControlManagerModelDataChanged;

            this._tradingEntityIdToTradingEntityTypeMap = new Dictionary<TradingEntityId, TradingEntityType>();

            this._tradingEntityTypeToTradingManagerMap = new Dictionary<TradingEntityType, ITradingManager>();
            this.initializeTradingEntityTypeIdToTradingManagerMap();

            // Subscribed last. onReadyForTrading forwards readiness to the trading control
            // manager, which is already assigned at this point.
            this._orderRoutingManager.ReadyForTrading += this.onReadyForTrading;
        }

        /// <summary>
        /// The size is resolved here (primary side size or secondary default) and must be positive
        /// before the trading control manager builds the info.
        /// </summary>
        private PlaceDefaultOrderInfo createPlaceDefaultOrderInfo(
            DefaultOrderType orderType, SymbolId symbolId, PlaceOrderInfo placeOrderInfo, bool useSecondDefaultOrderSize)
        {
            ExceptionUtils.VerifyArgumentNotNull(placeOrderInfo, "placeOrderInfo");

            decimal orderSize = getOrderSize(symbolId, placeOrderInfo.OrderSide, useSecondDefaultOrderSize);

            return this._tradingControlManager.CreatePlaceDefaultOrderInfo(
                symbolId, orderType, placeOrderInfo.PriceType, placeOrderInfo.OrderSide, orderSize);
        }

        /// <summary>
        /// For example, with useSecondDefaultOrderSize false and side Buy, the BaseOrderSizeLabel
        /// size is read through GetOrderSize. With the flag true, the secondary default is used for
        /// either side. Either way, a value of zero or less fails the Verify check.
        /// </summary>
        private decimal getOrderSize(SymbolId symbolId, OrderSide orderSide, bool useSecondDefaultOrderSize)
        {
            decimal orderSize = useSecondDefaultOrderSize
                ? this._orderSizeManager.GetSecondaryDefaultOrderSize(symbolId)
                : this.GetOrderSize(symbolId, orderSide);

            ExceptionUtils.Verify(orderSize > 0, "Incorrect order size for order placement");
            return orderSize;
        }

        /// <summary>
        /// Bid-side volume labels and the single-click buy label give TradableBidAskPair; ask-side
        /// volume labels and the single-click sell label give LastTradeBidAskPair. Any other type
        /// is reported through Verify and returns Invalid, which GetPlaceOrderInfo turns into null.
        /// </summary>
        private static PriceType getPriceType(TradingEntityType tradingEntityType)
        {
            switch(tradingEntityType)
            {
            case TradingEntityType.BestBidVolumeLabel:
            case TradingEntityType.BuyMarketSingleClickLabel:
            case TradingEntityType.BestBidImpliedVolumeLabel:
                return PriceType.TradableBidAskPair;

            case TradingEntityType.BestAskVolumeLabel:
            case TradingEntityType.SellMarketSingleClickLabel:
            case TradingEntityType.BestAskImpliedVolumeLabel:
                return PriceType.LastTradeBidAskPair;

            default:
                {
                    QUAREVIAUtils.Verify(
                        false, "Incorrect trading entity type: {0}.", tradingEntityType);
                    return PriceType.Invalid;
                }
            }
        }

        /// <summary>
        /// Always queries the notification manager directly, whichever manager owns the entity
        /// type. It checks that the id is registered, then that the output, its Value and
        /// Value.Value are non-null.
        /// </summary>
        private T getOrderValueOutput<T>(
            TradingEntityId tradingEntityId,
            SymbolId symbolId,
            int distance) where T : OrderValueOutputBase
        {
            QUAREVIAUtils.Verify(this._tradingEntityIdToTradingEntityTypeMap.ContainsKey(tradingEntityId),
                "Incorrect trading entity id: {0}.", tradingEntityId);

            T orderValueOutput = this._orderNotificationManager.GetTradingOutput<T>(symbolId, tradingEntityId, distance);
            QUAREVIAUtils.VerifyNotNull(orderValueOutput, "Order Notification manager has no trading output.");
            QUAREVIAUtils.VerifyNotNull(orderValueOutput.Value, "Trading output has a null OutputData.");
            QUAREVIAUtils.VerifyNotNull(
                orderValueOutput.Value.Value, "Trading output cell data has a null Value.");

            return orderValueOutput;
        }

        private void raiseModelDataChangedEvent()
        {
            // The single place ModelDataChanged is raised, with this supervisor as sender and
            // empty arguments.
            this.ModelDataChanged.SafeInvoke(this, EventArgs.Empty);
        }

        private void onTradingControlManagerModelDataChanged(object sender, EventArgs e)
        {
            this.raiseModelDataChangedEvent();
        }

        /// <summary>
        /// The event data carries the symbol in First and the readiness flag in Second.
        /// </summary>
        private void onReadyForTrading(object sender, DataEventArgs<TypedPair<SymbolId, bool>> e)
        {
            this._tradingControlManager.SetIsReadyForTrading(e.Data.First, e.Data.Second);
        }

        /// <summary>
        /// Takes the field by reference so it can set it to null after disposing; null fields are
        /// skipped, so repeated calls do nothing.
        /// </summary>
        private static void dispose<T>(ref T disposable) where T : class, IDisposable
        {
            if(disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }
        }

        /// <summary>
        /// Only the order-size manager receives the id; the other managers get only the change
        /// notification. ModelDataChanged is raised after all of them have run.
        /// </summary>
        private void setTradingAccountData(AccountId accountId)
        {
            this._symbolRegistrationManager.OnAccountChanged();
            this._orderSizeManager.SetAccount(accountId);
            this._positionManager.OnAccountChanged();
            this._domManager.OnAccountChanged();
            this._orderRoutingManager.OnAccountChanged();
            this._orderNotificationManager.OnAccountChanged();
            this._orderTypeSuppressionDistanceManager.OnAccountChanged();
            this._tradingControlManager.OnAccountChanged();
            this._orderPlaceInQueueManager.OnAccountChanged();

            this.raiseModelDataChangedEvent();
        }

        /// <summary>
        /// Runs when the registry changes between empty and non-empty, and after a non-empty
        /// restore. It notifies the price calculator, routing and suppression-distance managers in
        /// that order, passing no flag.
        /// </summary>
        private void onHasTradingColumnsChanged()
        {
            this._priceCalculatorManager.OnHasTradingColumnsChanged();
            this._orderRoutingManager.OnHasTradingColumnsChanged();
            this._orderTypeSuppressionDistanceManager.OnHasTradingColumnsChanged();
        }
    }
}
