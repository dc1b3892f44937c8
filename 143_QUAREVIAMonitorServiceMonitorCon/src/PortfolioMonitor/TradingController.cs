/*
 * Connects the portfolio monitor view to the trading model and builds the trading parts in two
 * stages. The constructor builds the shared enablement holder, the price and size formatters and
 * the notifications manager. Start builds the trading supervisor and every manager that depends on
 * it. Most members force a late Start through checkAndStartIfNecessary; the rest return a default
 * or log when not started. Settings that arrive before Start are parked in fields and replayed by
 * initializeOnStart. Events from the supervisor, row state manager, providers and grid are
 * re-raised as DataLayoutChanged, ModelDataChanged and AccountUpdated.
 */
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Framework.Service.TradingContextManagerContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.VolumeProvider;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Model.TradingSupervisor;
using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DragDrop;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.StackedOrders;
using QUAREVIA.Market.UI.AccessoriesContract;
using QUAREVIA.Monitor.Domain.Data;
using OrderFillEffect = QUAREVIA.Monitor.Domain.Data.OrderFillEffect;
using OrderSpeculationType = QUAREVIA.Monitor.Domain.Data.OrderSpeculationType;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    /// <summary>
    /// Initialize must be called before Start, because Start verifies both of the values that
    /// Initialize stores. Symbol, enablement and account changes are fanned out to the parts built
    /// at construction every time. They reach the Start-built parts only once IsStarted is true.
    /// </summary>
    internal sealed class TradingController
        : ITradingController, IArchiveSerializable
    {
        #region Public types and constants

        /// <summary>
        /// Written as the first byte by Serialize. Deserialize dispatches on it and accepts 0, 1
        /// and 2. If this value is raised, add a matching case and a deserializeVersionN that reads
        /// the older layout and then the new trailing section.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 2;

        #endregion

        #region Fields

        /// <summary>
        /// Null until Start, and set back to null by Dispose. Members that dereference it either
        /// call checkAndStartIfNecessary first or test IsStarted.
        /// </summary>
        private ITradingSupervisor _tradingSupervisor;
        /// <summary>
        /// Like the row state manager, drag-drop controller, highlighting manager and order size
        /// reset manager, this field is only assigned inside Start.
        /// </summary>
        private StackedOrders.StackedOrdersController _stackedOrdersController;
        private PortfolioMonitorRowStateManager _rowStateManager;
        private DragDrop.TradingDragDropController _tradingDragDropController;

        /// <summary>
        /// One instance is shared by the formatters, the notifications manager, the supervisor and
        /// the Start-built managers. An enablement flag set here is therefore seen by all of them
        /// without any further call.
        /// </summary>
        private readonly TradingEnablementsHolder _tradingEnablementsHolder;

        private readonly TradingNotificationsManager _tradingNotificationsManager;
        private  OrderPriceHighlightingManager _orderPriceHighlightingManager;
        private readonly PriceFormatter _priceFormatter;
        private readonly IPriceDisplayHintProvider _priceDisplayHintProvider;
        /// <summary>
        /// Created by the factory in the constructor and released and nulled in Dispose. It holds
        /// the account and connection state even before Start.
        /// </summary>
        private ITradingStateProvider _tradingStateProvider;

        /// <summary>
        /// Tracks symbols whose order size was changed from the default. SetOrderSize and
        /// SetNextCustomOrderSize register a symbol, while ResetOrderSize, ReplaceSymbol and
        /// RemoveSymbol unregister it.
        /// </summary>
        private OrderSizeResetManager _orderSizeResetManager;

        private readonly ITradingPreferencesProvider _tradingPreferencesProvider;
        private readonly ITradingContextManager _tradingContextManager;
        private readonly ISymbolSupervisor _symbolSupervisor;
        private readonly IOrdPosTrkAdapter _ordPosTrkAdapter;
        private readonly IWorkingOrderProvider _workingOrderProvider;
        private readonly DomDepthManager _domDepthManager;
        private readonly IOrderGraphics _orderGraphics;
        private readonly IScaleProvider _scaleProvider;
        private readonly ITickSizeProvider _tickSizeProvider;
        private readonly IPriceCalculatorFactory _priceCalculatorFactory;
        private readonly ILabelProvider _labelProvider;
        private readonly ISynchronizeInvoke _synchronizeInvoke;
        private readonly IVolumeProvider _volumeProvider;
        private readonly IOrdPosTrkUtility _ordPosTrkUtility;
        private readonly IPortfolioMonitorControl _control;
        private readonly IMarketDataProvider _marketDataProvider;
        private readonly IViewLauncher _viewLauncher;

        /// <summary>
        /// An account id set before Start is parked here. initializeOnStart replays it and then
        /// clears it back to null.
        /// </summary>
        private AccountId _accountId;

        private VisualParametersContextHolder _contextHolder;
        private PortfolioMonitorDataSourceManager _dataSourceManager;
        private readonly IColumnMetaDataProvider _columnMetadataProvider;

        /// <summary>
        /// In these three nullable flags, null means that no value is pending. A non-null value was
        /// set before Start, and initializeOnStart applies it and then clears it.
        /// </summary>
        private bool? _isSweepModeEnabled;
        private bool? _highlightLastTrade;
        private bool? _toRequestImpliedVolume;
        private readonly IContractRootSettingsProvider _contractRootSettingsProvider;
        private readonly IAggregatingPositionProvider _aggregatingPositionProvider;
        private readonly IEnablementProvider _enablementProvider;
        private readonly OrderSizeAndPositionFormatter _orderSizeAndPositionFormatter;
        private readonly IIniFile _iniFile;
        private readonly IExpressionResolutionManager _expressionResolutionManager;
        private IPortfolioMonitorMetricReporter _metricReporter;
        /// <summary>
        /// Only passed on to the DetailedDomManager created in Start.
        /// </summary>
        private readonly long _zallaBexDocumentId;

        #endregion

        /// <summary>
        /// Every dependency except iniFile and resolutionManager is checked with
        /// EnsureArgumentNotNull. Those two are stored as passed, so they can be null. The trading
        /// supervisor is not built here; that is deferred to Start.
        /// </summary>
        public TradingController(
            ISymbolSupervisor symbolSupervisor,
            IOrdPosTrkAdapter ordPosTrkAdapter,
            ITradingStateProviderFactory tradingStateProviderFactory,
            IWorkingOrderProvider workingOrderProvider,
            IPriceDisplayHintProvider priceDisplayHintProvider,
            DomDepthManager domDepthManager,
            IOrderGraphics orderGraphics,
            IScaleProvider scaleProvider,
            ILabelProvider labelProvider,
            ISynchronizeInvoke synchronizeInvoke,
            IVolumeProvider volumeProvider,
            IOrdPosTrkUtility ordPosTrkUtility,
            IPortfolioMonitorControl control,
            IMarketDataProvider marketDataProvider,
            ITickSizeProvider tickSizeProvider,
            IPriceCalculatorFactory priceCalculatorFactory,
            IContractRootSettingsProvider contractRootSettingsProvider,
            IViewLauncher viewLauncher,
            ITradingContextManager tradingContextManager,
            IColumnMetaDataProvider columnMetadataProvider,
            IAggregatingPositionProvider aggregatingPositionProvider,
            IEnablementProvider enablementProvider,
            IIniFile iniFile,
            IPortfolioMonitorMetricReporter metricReporter,
            IExpressionResolutionManager resolutionManager,
            long zallaBexDocumentId)
        {
            _ordPosTrkAdapter = QUAREVIAUtils.EnsureArgumentNotNull(ordPosTrkAdapter, "ordPosTrkAdapter");
            _tradingContextManager = QUAREVIAUtils.EnsureArgumentNotNull(tradingContextManager, "tradingContextManager");
            _symbolSupervisor = QUAREVIAUtils.EnsureArgumentNotNull(symbolSupervisor, "symbolSupervisor");
            _workingOrderProvider = QUAREVIAUtils.EnsureArgumentNotNull(workingOrderProvider, "workingOrderProvider");
            _priceDisplayHintProvider = QUAREVIAUtils.EnsureArgumentNotNull(priceDisplayHintProvider,
                                                                       "priceDisplayHintProvider");
            _domDepthManager = QUAREVIAUtils.EnsureArgumentNotNull(domDepthManager, "domDepthManager");
            _orderGraphics = QUAREVIAUtils.EnsureArgumentNotNull(orderGraphics, "orderGraphics");
            _scaleProvider = QUAREVIAUtils.EnsureArgumentNotNull(scaleProvider, "scaleProvider");
            _labelProvider = QUAREVIAUtils.EnsureArgumentNotNull(labelProvider, "labelProvider");
            _synchronizeInvoke = QUAREVIAUtils.EnsureArgumentNotNull(synchronizeInvoke, "synchronizeInvoke");
            _volumeProvider = QUAREVIAUtils.EnsureArgumentNotNull(volumeProvider, "volumeProvider");
            _ordPosTrkUtility = QUAREVIAUtils.EnsureArgumentNotNull(ordPosTrkUtility, "ordPosTrkUtility");
            _control = QUAREVIAUtils.EnsureArgumentNotNull(control, "control");
            _marketDataProvider = QUAREVIAUtils.EnsureArgumentNotNull(marketDataProvider, "marketDataProvider");
            _tickSizeProvider = QUAREVIAUtils.EnsureArgumentNotNull(tickSizeProvider, "tickSizeProvider");
            _priceCalculatorFactory = QUAREVIAUtils.EnsureArgumentNotNull(priceCalculatorFactory,
                                                                     "priceCalculatorFactory");
            _contractRootSettingsProvider = QUAREVIAUtils.EnsureArgumentNotNull(contractRootSettingsProvider,
                                                                           "contractRootSettingsProvider");
            _viewLauncher = QUAREVIAUtils.EnsureArgumentNotNull(viewLauncher, "viewLauncher");
            _columnMetadataProvider = QUAREVIAUtils.EnsureArgumentNotNull(columnMetadataProvider, "columnMetadataProvider");
            _aggregatingPositionProvider = QUAREVIAUtils.EnsureArgumentNotNull(aggregatingPositionProvider,
                                                                          "aggregatingPositionProvider");
            _enablementProvider = QUAREVIAUtils.EnsureArgumentNotNull(enablementProvider, "enablementProvider");
            _iniFile = iniFile;
            _metricReporter = QUAREVIAUtils.EnsureArgumentNotNull(metricReporter, "metricReporter");
            _expressionResolutionManager = resolutionManager;
            _zallaBexDocumentId = zallaBexDocumentId;

            // Both the notifications manager built below and the highlighting manager built in
            // Start read OrderNotificationProvider, so it is verified once here.
            QUAREVIAUtils.VerifyArgumentNotNull(ordPosTrkAdapter.OrderNotificationProvider,
                                           "ordPosTrkAdapter.OrderNotificationProvider");

            // The provider is created from the context manager passed in, not from the stored
            // field. The two refer to the same object.
            _tradingStateProvider = tradingStateProviderFactory.Create(tradingContextManager);

            _tradingEnablementsHolder = new TradingEnablementsHolder(_symbolSupervisor, _tradingStateProvider);

            // Taken from the adapter without a null check. Unlike the injected dependencies, it is
            // not verified.
            _tradingPreferencesProvider = _ordPosTrkAdapter.TradingPreferencesProvider;
            _priceFormatter = new PriceFormatter(_symbolSupervisor, _scaleProvider, _tradingEnablementsHolder);
            // Built before Start so that notifications follow symbols, enablement and the account
            // even when the controller never starts.
            _tradingNotificationsManager = TradingNotificationsManager
                .Create(_symbolSupervisor, _ordPosTrkAdapter.OrderNotificationProvider, _tradingPreferencesProvider,
                        _marketDataProvider, _tradingEnablementsHolder);

            // Uses the constructor parameters directly; they are the same objects that were stored
            // in the fields above.
            _orderSizeAndPositionFormatter = new OrderSizeAndPositionFormatter(symbolSupervisor, scaleProvider, orderGraphics,
                _tradingEnablementsHolder, ordPosTrkUtility);
        }

        #region ITradingController members

        /// <summary>
        /// Only stores the two references and does not start anything. Calling Start, or any member
        /// that forces a start, without this call fails the verification in Start.
        /// </summary>
        public void Initialize(VisualParametersContextHolder contextHolder, PortfolioMonitorDataSourceManager dataSourceManager)
        {
            _contextHolder = QUAREVIAUtils.EnsureArgumentNotNull(contextHolder, "contextHolder");
            _dataSourceManager = QUAREVIAUtils.EnsureArgumentNotNull(dataSourceManager, "dataSourceManager");
        }

        public bool IsTradingEnabled
        {
            get { return _tradingEnablementsHolder.IsTradingEnabled; }
        }

        public IVisualTradingNotificationsManager VisualTradingNotificationsManager
        {
            get { return _tradingNotificationsManager; }
        }

        /// <summary>
        /// The highlighting manager exists only after Start, so reading this property can trigger a
        /// forced start.
        /// </summary>
        public IOrderPriceHighlightingManager OrderPriceHighlightingManager
        {
            get
            {
                checkAndStartIfNecessary();
                return _orderPriceHighlightingManager;
            }
        }

        /// <summary>
        /// Null until Start. Members that use it test IsStarted first, or reach it only after a
        /// forced start.
        /// </summary>
        public DetailedDomManager DetailedDomManager { get; private set; }

        /// <summary>
        /// Created at the top of Start, because the trading supervisor constructor takes it as an
        /// argument.
        /// </summary>
        public DomCompressionModeManager DomCompressionModeManager { get; private set; }

        public IContractCustomPriceCalculator GetPriceCalculator(SymbolId symbolId, PriceType priceType)
        {
            checkAndStartIfNecessary();

            return _tradingSupervisor.GetPriceCalculator(symbolId, priceType);
        }

        public ReadOnlyCollection<IOrderState> GetOrderStates(TradingEntityId tradingEntityId, SymbolId symbolId,
                                                              int distance)
        {
            checkAndStartIfNecessary();
            return _tradingSupervisor.GetOrderStates(tradingEntityId, symbolId, distance);
        }

        public DetailedDomLaunchHints GetDetailedDomViewLaunchHints()
        {
            // Returns null instead of forcing a start, so callers can ask for hints on a
            // controller that has not started.
            if (!IsStarted)
            {
                return null;
            }
            
            return DetailedDomManager.GetDetailedDomViewLaunchHints();
        }

        public ICollection<TradingEntityId> GetTradingEntityIds()
        {
            if (!IsStarted)
            {
                // Returns a new empty list rather than starting. Each call gets its own instance.
                ICollection<TradingEntityId> result = new List<TradingEntityId>();
                return result;
            }

            return _tradingSupervisor.GetTradingEntityIds();
        }

        public TradingEntitySpecification GetTradingEntitySpecification(TradingEntityId tradingEntityId)
        {
            checkAndStartIfNecessary();
            // Maps the entity's type to a trading column id and looks up that column's metadata.
            // convertTradingEntityIdToPriceType relies on the TradingEntityType copied from that
            // metadata.
            var columnId = ColumnTypeId.CreateTradingColumnId(_tradingSupervisor.GetTradingEntityType(tradingEntityId));
            var tradingEntityData = _columnMetadataProvider.GetTradingEntityData(columnId);
            return new TradingEntitySpecification(tradingEntityData.Name, tradingEntityData.ShortName,
                                                  tradingEntityData.LongName, tradingEntityData.Description,
                                                  tradingEntityData.TradingEntityType);
        }

        public T GetTradingOutput<T>(TradingEntityId tradingEntityId, SymbolId symbolId, int distance)
            where T : class
        {
            checkAndStartIfNecessary();
            return _tradingSupervisor.GetTradingOutput<T>(tradingEntityId, symbolId, distance);
        }

        public IOrderTypeSuppressionDistanceOutput GetOrderTypeSuppressionDistanceOutput(SymbolId symbolId)
        {
            checkAndStartIfNecessary();
            return _tradingSupervisor.GetOrderTypeSuppressionDistanceOutput(symbolId);
        }

        public void UpdateNotifications()
        {
            _tradingNotificationsManager.UpdateNotifications();
        }

        public void Dispose()
        {
            // Runs first while IsStarted and the supervisor are still set, because
            // unsubscribeFromEvents returns early when not started and needs the supervisor to
            // detach its handler.
            unsubscribeFromEvents();
            if(_tradingSupervisor != null)
            {
                _tradingSupervisor.Dispose();
                _tradingSupervisor = null;
            }
            _tradingNotificationsManager.Dispose();
            _priceFormatter.Dispose();
            _orderSizeAndPositionFormatter.Dispose();
            // These four managers are created only in Start, so they are disposed only when the
            // controller started.
            if(IsStarted)
            {
                DetailedDomManager.Dispose();
                _orderPriceHighlightingManager.Dispose();
                _stackedOrdersController.Dispose();
                _tradingDragDropController.Dispose();
            }
            // The state provider and the reset manager are released rather than disposed, and are
            // then nulled so later handlers or Dispose calls see null.
            if(_tradingStateProvider != null)
            {
                _tradingStateProvider.Release();
                _tradingStateProvider = null;
            }
            if (_orderSizeResetManager != null)
            {
                _orderSizeResetManager.Release();
                _orderSizeResetManager = null;
            }
        }

        public void Serialize(IBitWriter archive)
        {
            archive.WriteByte(SERIALIZATION_VERSION);
            // The version byte comes first so that Deserialize can select the reader before any
            // payload is consumed.
            serializeRecentVersion(archive);
        }

        public void Deserialize(IBitReader archive)
        {
            byte version = archive.ReadByte();
            switch (version)
            {
                case 0:
                    deserializeVersion0(archive);
                    break;
                case 1:
                    deserializeVersion1(archive);
                    break;
                case 2:
                    deserializeVersion2(archive);
                    break;
                default:
                    // An unknown version is reported through Verify and nothing more is read from
                    // the archive.
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.", version, GetType());
                    break;
            }
        }

        /// <summary>
        /// DataLayoutChanged and ModelDataChanged are raised only when started, either through
        /// onDataLayoutChanged and onModelDataChanged or after an IsStarted test.
        /// </summary>
        public event EventHandler<EventArgs> DataLayoutChanged;
        public event EventHandler<EventArgs> ModelDataChanged;
        public event EventHandler<DataEventArgs<AccountData>> AccountUpdated;
        public event EventHandler<EventArgs> DetailedDomViewAvailabilityChanged;

        public bool IsDomViewAvailable
        {
            get
            {
                // Reports false instead of forcing a start.
                if (!IsStarted)
                {
                    return false;
                }

                return DetailedDomManager.IsDomViewAvailable;
            }
        }

        public ButtonNameMode ButtonNameMode
        {
            get
            {
                // Both the getter and the setter force a start, because the mode lives in the
                // supervisor.
                checkAndStartIfNecessary();
                return _tradingSupervisor.ButtonNameMode;
            }
            set
            {
                checkAndStartIfNecessary();
                _tradingSupervisor.ButtonNameMode = value;
            }
        }

        /// <summary>
        /// Only Start sets this, and it sets it to true.
        /// </summary>
        public bool IsStarted { get; private set; }

        public void Start()
        {
            // A repeat call only logs a warning. This makes the Start calls made from
            // deserialization harmless when the controller is already running.
            if (IsStarted)
            {
                Log.Warn("[TradingController.Start] Controller has already been started.");
                return;
            }

            QUAREVIAUtils.VerifyNotNull(_contextHolder, "Initialize should be called before start.");
            QUAREVIAUtils.VerifyNotNull(_dataSourceManager, "Initialize should be called before start.");

            // Created before the supervisor, which receives it. The parts built after the
            // supervisor all receive the supervisor, so this construction order has to be kept.
            DomCompressionModeManager = new DomCompressionModeManager();
            _tradingSupervisor = new QUAREVIA.Monitor.Model.TradingSupervisor.TradingSupervisor(_symbolSupervisor, _ordPosTrkAdapter, _workingOrderProvider,
                                                                         _domDepthManager, _orderGraphics,
                                                                         _scaleProvider, _marketDataProvider,
                                                                         _tickSizeProvider, _priceCalculatorFactory,
                                                                         _labelProvider, _volumeProvider,
                                                                         _contractRootSettingsProvider,
                                                                         _ordPosTrkUtility, _tradingEnablementsHolder,
                                                                         _priceFormatter, _aggregatingPositionProvider,
                                                                         _orderSizeAndPositionFormatter,
                                                                         _priceDisplayHintProvider, DomCompressionModeManager,
                                                                         _enablementProvider,
                                                                         _metricReporter,
                                                                         _expressionResolutionManager);

            // The stacked orders controller is built before the drag-drop controller, which takes
            // it as an argument.
            _stackedOrdersController = new StackedOrdersController(_control.GridControl.StackedOrdersView, this,
                                                                   _symbolSupervisor,
                                                                   _tradingEnablementsHolder, _tradingSupervisor,
                                                                   _domDepthManager, _priceFormatter,
                                                                   _orderGraphics,
                                                                   _marketDataProvider, _viewLauncher,
                                                                   _ordPosTrkAdapter.AccountProvider,
                                                                   _workingOrderProvider,
                                                                   _ordPosTrkUtility, _orderSizeAndPositionFormatter);
            _orderPriceHighlightingManager = new OrderPriceHighlightingManager(_control.GridControl, _tradingSupervisor,
                                                                               _ordPosTrkAdapter.
                                                                                   OrderNotificationProvider,
                                                                               _ordPosTrkUtility);

            _rowStateManager = new PortfolioMonitorRowStateManager(_tradingSupervisor, _domDepthManager,
                                                                   _contextHolder,
                                                                   _dataSourceManager.DataSource);

            _tradingDragDropController = new TradingDragDropController(_control,
                                                                       _dataSourceManager, this,
                                                                       _symbolSupervisor,
                                                                       _tradingSupervisor,
                                                                       _stackedOrdersController, _rowStateManager,
                                                                       _ordPosTrkUtility,
                                                                       _orderGraphics, _priceFormatter,
                                                                       _tradingEnablementsHolder, _scaleProvider,
                                                                       _orderSizeAndPositionFormatter);

            _orderSizeResetManager = new OrderSizeResetManager(_symbolSupervisor, _tradingSupervisor,
                                                               _tradingStateProvider, _tradingPreferencesProvider);
            var bestBidAskCellColorProvider =
                new BestBidAskCellColorProvider(_control.GridControl, _dataSourceManager.DataSource);
            // Built last, from the global trading preferences and a cell color provider over the
            // grid and the data source.
            DetailedDomManager = new DetailedDomManager(_viewLauncher, _iniFile, _tradingPreferencesProvider.GlobalTradingPreferences,
                                                        _symbolSupervisor,
                                                        _tradingEnablementsHolder, _enablementProvider,
                                                        bestBidAskCellColorProvider, _zallaBexDocumentId);

            // Set before initializeOnStart because the replay calls SetTradingAccountId,
            // SetSweepMode, SetToRequestImpliedVolume and SetToHighlightLastTrade, which branch on
            // IsStarted. With the flag still false they would park the values again instead of
            // applying them.
            IsStarted = true;
            _tradingDragDropController.Activate();
            // Handlers are attached only after every manager above exists, because
            // subscribeToEvents dereferences them all.
            subscribeToEvents();
            initializeOnStart();
            Log.Info("[TradingController.Start] Trading controller is started sucessfully.");
        }

        public string GetPriceAsPlainText(SymbolId symbolId, TradingEntityId tradingEntityId, int distance)
        {
            // getPrice forces a start and maps the entity to Bid, Ask or Unknown. A null key,
            // meaning no calculator or no last price, gives a null string.
            var priceKey = getPrice(symbolId, tradingEntityId, distance);
            if(priceKey != null)
            {
                return _priceFormatter.GetPriceAsPlainText(symbolId, priceKey.Value.PriceValue);
            }

            return null;
        }

        public void CancelOrder(TradingEntityId tradingEntityId, SymbolId symbolId, int distance,
                                OrderCancellationType orderCancellationType)
        {
            // The enablement check comes before the forced start, so a cancellation while
            // cancelling is disabled neither starts the controller nor reaches the supervisor.
            if (!_tradingEnablementsHolder.IsOrderCancellationEnabled)
            {
                return;
            }
            checkAndStartIfNecessary();
            _tradingSupervisor.CancelOrder(tradingEntityId, symbolId, distance, orderCancellationType);
        }

        public void SetTradingAccountId(AccountId accountId)
        {
            try
            {
                if(IsStarted)
                {
                    // Once started, the account goes straight to the state provider. Before Start
                    // it is kept in _accountId for initializeOnStart.
                    _tradingStateProvider.SetAccountId(accountId);
                }
                else
                {
                    _accountId = accountId;
                }
            }
            catch(MonitorModelException exception)
            {
                // Only MonitorModelException is caught and logged; any other exception propagates
                // to the caller.
                Log.Error(exception, "[TradingController.SetTradingAccountId] MonitorModelException happened during account setting.");
            }
        }

        public AccountData AccountData
        {
            // Read from the state provider, which exists from construction, so this works before
            // Start. After Dispose the provider is null.
            get { return _tradingStateProvider.AccountData; }
        }

        public bool WorkingOrdersForAllAccountsMode
        {
            // Reads false before Start instead of forcing one.
            get { return IsStarted && _tradingSupervisor.WorkingOrdersForAllAccountsMode; }
            set
            {
                if (!IsStarted)
                {
                    // Unlike most setters, this one does not force a start or park the value; it
                    // logs and drops it.
                    Log.Error("[TradingController.WorkingOrdersForAllAccountsMode] Trading controller is not started. Value is not set.");

                    return;
                }

                _tradingSupervisor.WorkingOrdersForAllAccountsMode = value;
                // The notifications manager keeps its own copy of the mode, so both have to be
                // updated together.
                _tradingNotificationsManager.SetWorkingOrdersForAllAccountsMode(value);
            }
        }

        public void SetSweepMode(bool isEnabled)
        {
            if(IsStarted)
            {
                // Applied directly to the drag-drop controller, which exists only after Start.
                _tradingDragDropController.IsSweepModeEnabled = isEnabled;
            }
            else
            {
                _isSweepModeEnabled = isEnabled;
            }
        }

        public void SetToHighlightLastTrade(bool highlightLastTrade)
        {
            if (IsStarted)
            {
                // The highlight flag is passed to the supervisor as its trade-status request
                // setting.
                _tradingSupervisor.SetToRequestTradeStatus(highlightLastTrade);
            }
            else
            {
                _highlightLastTrade = highlightLastTrade;
            }
        }

        public void SetToRequestImpliedVolume(bool toRequestImpliedVolume)
        {
            if (IsStarted)
            {
                _tradingSupervisor.SetToRequestImpliedVolume(toRequestImpliedVolume);
            }
            else
            {
                _toRequestImpliedVolume = toRequestImpliedVolume;
            }
        }

        public void ResetCustomPrices()
        {
            // Forces a start and then clears the custom prices that the supervisor holds.
            checkAndStartIfNecessary();
            _tradingSupervisor.ResetCustomPrices();
        }

        public void AddSymbol(SymbolId symbolId)
        {
            // These three parts exist from construction, so they always learn about the symbol.
            _tradingNotificationsManager.AddSymbol(symbolId);
            _priceFormatter.AddSymbol(symbolId);
            _orderSizeAndPositionFormatter.AddSymbol(symbolId);
            if(IsStarted)
            {
                // Before Start these are skipped. initializeOnStart later adds every id that
                // _symbolSupervisor.GetSymbolIds returns.
                DetailedDomManager.AddSymbol(symbolId);
                DomCompressionModeManager.AddSymbol(symbolId);
                _tradingSupervisor.AddSymbol(symbolId);
            }
        }

        public void ReplaceSymbol(SymbolId symbolId, bool isNewSymbolEntered)
        {
            _tradingNotificationsManager.ReplaceSymbol(symbolId);
            _priceFormatter.ReplaceSymbol(symbolId);
            _orderSizeAndPositionFormatter.ReplaceSymbol(symbolId);
            if (IsStarted)
            {
                DetailedDomManager.ReplaceSymbol(symbolId);
                DomCompressionModeManager.ReplaceSymbol(symbolId, isNewSymbolEntered);
                _tradingSupervisor.ReplaceSymbol(symbolId, isNewSymbolEntered);
                // A pending order size reset for the replaced symbol is dropped.
                _orderSizeResetManager.Unregister(symbolId);
            }
         }

        public void RemoveSymbol(SymbolId symbolId)
        {
            if (IsStarted)
            {
                // Removal runs in reverse order from AddSymbol: the Start-built parts first, then
                // the formatters and the notifications manager.
                _tradingSupervisor.RemoveSymbol(symbolId);
                DomCompressionModeManager.RemoveSymbol(symbolId);
                DetailedDomManager.RemoveSymbol(symbolId);
                _orderSizeResetManager.Unregister(symbolId);
            }
            _orderSizeAndPositionFormatter.RemoveSymbol(symbolId);
            _priceFormatter.RemoveSymbol(symbolId);
            _tradingNotificationsManager.RemoveSymbol(symbolId);
         }

        public void AddDomRows(IPortfolioMonitorRow row)
        {
            // Adding rows forces a start, but RemoveDomRows only logs when not started, because
            // there would be no rows to remove.
            checkAndStartIfNecessary();
            _rowStateManager.AddDomRows(row);
        }

        public void RemoveDomRows(IPortfolioMonitorRow row)
        {
            if(!IsStarted)
            {
                Log.Error("[TradingController.RemoveDomRows] Trading controller is not started. Nothing is removed.");

                return;
            }

            // The row state manager may raise DataLayoutChanged, which reaches callers through
            // onRowStateManagerDataLayoutChanged.
            _rowStateManager.RemoveDomRows(row);
        }

        public void ChangeRowCollapsedExpandedState(IPortfolioMonitorRow row)
        {
            // Forces a start and lets the row state manager toggle the row between collapsed and
            // expanded.
            checkAndStartIfNecessary();
            _rowStateManager.ChangeRowCollapsedExpandedState(row);
        }

        public void CollapseRow(IPortfolioMonitorRow row)
        {
            checkAndStartIfNecessary();
            _rowStateManager.CollapseRow(row);
        }

        public void OnTradingEnablementChanged(bool isEnabled)
        {
            // Returns early when the value is unchanged, so no consumer is notified for a repeated
            // value.
            if (_tradingEnablementsHolder.IsTradingEnabled == isEnabled)
            {
                return;
            }

            // The shared holder is updated before the consumers are notified, so each of them
            // reads the new value.
            _tradingEnablementsHolder.IsTradingEnabled = isEnabled;
            _priceFormatter.OnTradingEnablementChanged();
            _orderSizeAndPositionFormatter.OnTradingEnablementChanged();

            if (IsStarted)
            {
                // These three are notified only when started; the supervisor and the reset manager
                // do not exist before Start.
                _tradingSupervisor.OnTradingEnablementChanged();
                _tradingNotificationsManager.OnTradingEnablementChanged();
                _orderSizeResetManager.OnTradingEnablementChanged();
            }
        }

        public void OnOrderPlacementEnablementChanged(bool isEnabled)
        {
            // Only the shared flag changes. Consumers read it when needed, for example
            // LiquidatePosition, ReversePosition, PlaceMarketOrder and PlaceDefaultOrder.
            _tradingEnablementsHolder.IsOrderPlacementEnabled = isEnabled;
        }

        public void OnOrderModificationEnablementChanged(bool isEnabled)
        {
            // Sets the shared modification flag, and no consumer is notified.
            _tradingEnablementsHolder.IsOrderModificationEnabled = isEnabled;
        }

        public void OnOrderCancellationEnablementChanged(bool isEnabled)
        {
            // CancelOrder reads this flag before it does anything else.
            _tradingEnablementsHolder.IsOrderCancellationEnabled = isEnabled;
        }

        public void LiquidatePosition(SymbolId symbolId)
        {
            // The placement check comes before the forced start, so a disabled placement has no
            // side effects.
            if (!_tradingEnablementsHolder.IsOrderPlacementEnabled)
            {
                return;
            }
            checkAndStartIfNecessary();
            _tradingSupervisor.LiquidatePosition(symbolId);
        }

        public void ReversePosition(SymbolId symbolId)
        {
            // Follows the same order as LiquidatePosition: the enablement check, then the forced
            // start, then the supervisor call.
            if (!_tradingEnablementsHolder.IsOrderPlacementEnabled)
            {
                return;
            }
            checkAndStartIfNecessary();
            _tradingSupervisor.ReversePosition(symbolId);
        }

        public TradingEntityId AddTradingEntity(TradingEntityType tradingEntityType)
        {
            checkAndStartIfNecessary();
            QUAREVIAUtils.VerifyArgumentNotNull(tradingEntityType, "tradingEntityType");
            // The old value is captured before being overwritten. Adding the first entity changes
            // false to true and notifies both managers; adding a second one finds true already and
            // notifies nothing.
            bool hasTradingColumns = _tradingEnablementsHolder.HasTradingColumns;
            _tradingEnablementsHolder.HasTradingColumns = true;
            var addedEntityId = _tradingSupervisor.AddTradingEntity(tradingEntityType);
            if (!hasTradingColumns)
            {
                _tradingNotificationsManager.OnHasTradingColumnsChanged();
                DetailedDomManager.OnHasTradingColumnsChanged();
            }
            return addedEntityId;
        }

        public void RemoveTradingEntity(TradingEntityId tradingEntityId)
        {
            if (!IsStarted)
            {
                Log.Error("[TradingController.RemoveTradingEntity] Trading controller is not started. Nothing is removed.");

                return;
            }

            // The count is taken before removal. With 2 entities the result is 2 > 1, so true and
            // columns remain. With 1 entity it is false, and the managers below are told that no
            // trading columns are left.
            _tradingEnablementsHolder.HasTradingColumns = _tradingSupervisor.GetTradingEntityIds().Count > 1;
            _tradingSupervisor.RemoveTradingEntity(tradingEntityId);
            _orderSizeResetManager.OnTradingEntityRemoved();
            if (!_tradingEnablementsHolder.HasTradingColumns)
            {
                _tradingNotificationsManager.OnHasTradingColumnsChanged();
                DetailedDomManager.OnHasTradingColumnsChanged();
            }
            // Raised after the supervisor and the managers have been updated, so listeners see the
            // new column set.
            onDataLayoutChanged();
        }

        public void ResetOrderSize(TradingEntityId tradingEntityId, SymbolId symbolId)
        {
            checkAndStartIfNecessary();
            // After the size returns to the default, the symbol no longer needs an automatic
            // reset.
            _tradingSupervisor.ResetOrderSize(tradingEntityId, symbolId);
            _orderSizeResetManager.Unregister(symbolId);
        }

        public void SetNextCustomOrderSize(TradingEntityId tradingEntityId, SymbolId symbolId)
        {
            checkAndStartIfNecessary();
            _tradingSupervisor.SetNextCustomOrderSize(tradingEntityId, symbolId);
            // Registering the symbol lets the reset manager later raise
            // ResetOrderSizeToDefaultOccured for it.
            _orderSizeResetManager.Register(symbolId);
        }

        public bool ShowStackedOrders(TradingEntityId tradingEntityId, SymbolId symbolId,
                                      int distance,
                                      Rectangle targetBounds, object tag)
        {
            checkAndStartIfNecessary();
            // The stacked orders are shown for the account currently held by the state provider.
            return _stackedOrdersController.ShowStackedOrders(tradingEntityId, symbolId, _tradingStateProvider.AccountData.AccountId,
                                                              distance, targetBounds, tag);
        }

        public string IncrementAndFormatOrderSize(TradingEntityId tradingEntityId, SymbolId symbolId,
                                           string currentOrderSizeText, int increaseDistance)
        {
            // Forces a start; the supervisor parses the current text, steps it by increaseDistance
            // and formats the result.
            checkAndStartIfNecessary();

            return _tradingSupervisor.IncrementAndFormatOrderSize(tradingEntityId, symbolId, currentOrderSizeText, increaseDistance);
        }

        public int RequestFractionalOrderSizePlaces(SymbolId symbolId)
        {
            // Answered by the formatter, which exists from construction, so no start is needed.
            return _orderSizeAndPositionFormatter.GetLimitedFractionalPartLength(symbolId);
        }

        public bool SetOrderSize(TradingEntityId tradingEntityId, SymbolId symbolId, string orderSizeText)
        {
            checkAndStartIfNecessary();
            bool hasBeenSet = _tradingSupervisor.SetOrderSize(tradingEntityId, symbolId, orderSizeText);
            // The symbol is registered only when the supervisor accepted the text; a rejected
            // entry leaves the reset manager unchanged.
            if (hasBeenSet)
            {
                _orderSizeResetManager.Register(symbolId);
            }
            return hasBeenSet;
        }

        public void SetOrderSpeculationType(SymbolId symbolId,
                                                   OrderSpeculationType orderSpeculationType)
        {
            // Synthetic strategy symbols are ignored before the controller is forced to start.
            if (_symbolSupervisor.GetSymbolSpecification(symbolId).IsSyntheticStrategy)
            {
                return;
            }

            checkAndStartIfNecessary();
            _tradingSupervisor.SetOrderSpeculationType(symbolId, orderSpeculationType);
        }

        /// <summary>
        /// Like most members, this starts the controller if it was not started.
        /// </summary>
        public IEnumerable<OrderFillEffect> GetAvailableOrderFillEffectValues(SymbolId symbolId)
        {
            // Returns whatever the supervisor reports for the symbol.
            checkAndStartIfNecessary();
            return _tradingSupervisor.GetAvailableOrderFillEffectValues(symbolId);
        }

        public void SetOrderFillEffectType(SymbolId symbolId, OrderFillEffect orderFillEffect)
        {
            // As for the speculation type, synthetic strategies are skipped before any start.
            if (_symbolSupervisor.GetSymbolSpecification(symbolId).IsSyntheticStrategy)
            {
                return;
            }

            checkAndStartIfNecessary();
            _tradingSupervisor.SetOrderFillEffect(symbolId, orderFillEffect);
        }

        public bool SetCustomPrice(TradingEntityId tradingEntityId, SymbolId symbolId, string value)
        {
            checkAndStartIfNecessary();
            // The price type comes from the entity type: DefaultEntity gives Bid, AskEntity gives
            // Ask, and any other type gives Unknown.
            PriceType priceType = convertTradingEntityIdToPriceType(tradingEntityId);
            return _tradingSupervisor.SetCustomPrice(priceType, symbolId, value);
        }

        public void ProcessCustomPriceEditing(TradingEntityId tradingEntityId, SymbolId symbolId,
                                              string newPriceAsString)
        {
            checkAndStartIfNecessary();
            // Forwards the text being edited, with the price type derived from the entity, to the
            // supervisor.
            PriceType priceType = convertTradingEntityIdToPriceType(tradingEntityId);
            _tradingSupervisor.ProcessCustomPriceEditing(priceType, symbolId, newPriceAsString);
        }

        public CustomPriceData GetPriceAtDistanceFromCurrent(SymbolId symbolId,
                                                             TradingEntityId tradingEntityId,
                                                             string currentPrice,
                                                             int priceDeltaInDistanceSteps)
        {
            checkAndStartIfNecessary();
            PriceType priceType = convertTradingEntityIdToPriceType(tradingEntityId);
            // The text is parsed by the formatter. A value it cannot parse comes back null and is
            // passed on as null.
            double? currentPriceValue = _priceFormatter.GetPriceAsDecimalFromPlain(symbolId, currentPrice);
            return _tradingSupervisor.GetPriceAtDistanceFromCurrent(symbolId, priceType, currentPriceValue,
                                                                    priceDeltaInDistanceSteps);
        }

        public void ResetCustomPrice(TradingEntityId tradingEntityId, SymbolId symbolId)
        {
            checkAndStartIfNecessary();
            // Clears the custom price for one side and one symbol only; ResetCustomPrices clears
            // all of them.
            PriceType priceType = convertTradingEntityIdToPriceType(tradingEntityId);
            _tradingSupervisor.ResetCustomPrice(priceType, symbolId);
        }

        public void RefreshData()
        {
            // Returns without refreshing when not started, because both managers below exist only
            // after Start.
            if (!IsStarted)
            {
                return;
            }

            _tradingDragDropController.RefreshData();
            _orderPriceHighlightingManager.RefreshData();
        }

        public void PlaceMarketOrder(TradingEntityId tradingEntityId, SymbolId symbolId, bool useSecondDefaultOrderSize)
        {
            // Checks run in this order: placement enablement, synthetic strategy, forced start,
            // then connection. Each failed check returns silently.
            if (!_tradingEnablementsHolder.IsOrderPlacementEnabled)
            {
                return;
            }

            if (_symbolSupervisor.GetSymbolSpecification(symbolId).IsSyntheticStrategy)
            {
                return;
            }

            checkAndStartIfNecessary();
            // When CheckTradingConnection returns false, the order is not placed, even if a
            // connection attempt has been queued.
            if (!CheckTradingConnection())
            {
                return;
            }

            _tradingSupervisor.PlaceMarketOrder(tradingEntityId, symbolId, useSecondDefaultOrderSize);
        }

        public void PlaceDefaultOrder(DefaultOrderType orderType, TradingEntityId tradingEntityId, SymbolId symbolId, bool useSecondDefaultOrderSize, int distance, OrderSideMode orderSideMode)
        {
            if (!_tradingEnablementsHolder.IsOrderPlacementEnabled)
            {
                return;
            }

            if (_symbolSupervisor.GetSymbolSpecification(symbolId).IsSyntheticStrategy)
            {
                return;
            }

            checkAndStartIfNecessary();
            PlaceOrderInfo placeOrderInfo = _tradingSupervisor.GetPlaceOrderInfo(tradingEntityId, symbolId, orderSideMode);
            // A null result means the entity cannot place orders. This is reported through Verify
            // before the connection is checked.
            QUAREVIAUtils.VerifyNotNull(placeOrderInfo, "Incorrect trading entity id: {0} for order placement.", tradingEntityId);

            if (!CheckTradingConnection())
            {
                return;
            }

            var defaultOrderInfo = _tradingSupervisor.GetPlaceDefaultOrderInfo(orderType, symbolId, placeOrderInfo, useSecondDefaultOrderSize);

            // A null result means this default order type is not supported for the entity and is
            // reported through Verify.
            QUAREVIAUtils.VerifyNotNull(defaultOrderInfo, "Placement of {0} order for trading entity id {1} is not supported.", orderType, tradingEntityId);
            _tradingSupervisor.PlaceDefaultOrder(defaultOrderInfo, symbolId, distance);
            // Preferences are looked up after placement for the symbol's preference symbol and the
            // current account. Null preferences leave the order size as it is.
            IContractAccountTradingPreferences tradingPreferences =
                getTradingPreferences(symbolId);
            if ((tradingPreferences != null) && tradingPreferences.ResetOrderSizeOnOrderPlace)
            {
                _tradingSupervisor.ResetOrderSize(symbolId);
            }
        }

        public void UpdateDefaultOrderSize()
        {
            checkAndStartIfNecessary();
            // Forces a start and lets the supervisor update its default order size.
            _tradingSupervisor.UpdateDefaultOrderSize();
        }

        public void SendRfqRequest(SymbolId symbolId)
        {
            // Here the connection check runs before the synthetic strategy check and the forced
            // start, which differs from the order used by the placement methods.
            if(!_tradingEnablementsHolder.IsOrderPlacementEnabled
                || !CheckTradingConnection())
            {
                return;
            }

            if (_symbolSupervisor.GetSymbolSpecification(symbolId).IsSyntheticStrategy)
            {
                return;
            }

            checkAndStartIfNecessary();
            _tradingSupervisor.SendRfqRequest(symbolId);
        }

        /// <summary>
        /// Returns true only when the provider says no connection can be established. If one can,
        /// Connect is queued through BeginInvoke on the synchronizing object and the flag is read
        /// again.
        /// </summary>
        public bool CheckTradingConnection()
        {
            if(_tradingStateProvider.CanEstablishConnection)
            {
                // BeginInvoke queues the call instead of running it here, so Connect runs later on
                // the thread the synchronizing object targets.
                _synchronizeInvoke.BeginInvoke(new Action(() => _tradingStateProvider.Connect()), new object[0]);
            }

            return !_tradingStateProvider.CanEstablishConnection;
        }

        public void RestoreDetailedDomViews()
        {
            // Restoring views needs the DetailedDomManager, which exists only after Start.
            if (!IsStarted)
            {
                return;
            }
            DetailedDomManager.RestoreDetailedDomViews();
        }

        public void CloseDetailedDomViews()
        {
            // Closing views also needs the DetailedDomManager; before Start there are no views to
            // close.
            if( !IsStarted )
            {
                return;
            }

            DetailedDomManager.CloseDetailedDomViews();
        }
        #endregion

        #region Public Methods

        public void DeserializeUnversioned(IBitReader archive)
        {
            // Start only warns and returns if the controller is already running, so it is safe on
            // a started controller. It guarantees that the supervisor exists before reading.
            Start();
            _tradingSupervisor.Deserialize(archive);
            // Here the flag is true when at least one entity was restored, which is count > 0,
            // unlike the count > 1 test that RemoveTradingEntity runs before removal.
            _tradingEnablementsHolder.HasTradingColumns = _tradingSupervisor.GetTradingEntityIds().Count > 0;
        }

        public void DeserializeTradingStateProvider(IBitReader archive)
        {
            // Start is called first so that handlers are attached before the provider state is
            // read.
            Start();
            _tradingStateProvider.Deserialize(archive);
        }

        public void ProcessDetailedDomButtonStateChanged(SymbolId symbolId)
        {
            if( !IsStarted )
            {
                return;
            }

            // Toggles the detailed DOM view: a button state of false opens the view and true
            // closes it.
            if(!DetailedDomManager.GetDetailedDomButtonState(symbolId))
            {
                DetailedDomManager.OpenDetailedDomView( symbolId );
            }
            else
            {
                DetailedDomManager.CloseDetailedDomView( symbolId );
            }
        }

        public void OnVisualParametersChanged()
        {
            if (!IsStarted)
            {
                return;
            }
            
            // Only the detailed DOM views react to visual parameter changes.
            DetailedDomManager.OnVisualParametersChanged();
        }

        public void OnEnablementChanged()
        {
            if(!IsStarted)
            {
                return;
            }

            // The same pair of calls ends initializeOnStart.
            DetailedDomManager.OnEnablementChanged();
            _tradingSupervisor.OnEnablementChanged();
        }

        public void IncreaseDomCompression(SymbolId symbolId)
        {
            if (!IsStarted)
            {
                return;
            }

            // The mode manager changes the mode, the supervisor recomputes for the symbol, and
            // ModelDataChanged is raised directly, because the IsStarted test has already passed.
            DomCompressionModeManager.IncreaseDomCompression(symbolId);
            _tradingSupervisor.ProcessDomCompressionModeChange(symbolId);
            EventsHelper.InvokeEventHandler(ModelDataChanged, this, EventArgs.Empty);
        }

        public void DecreaseDomCompression(SymbolId symbolId)
        {
            if (!IsStarted)
            {
                return;
            }

            // Mirrors IncreaseDomCompression with the opposite step.
            DomCompressionModeManager.DecreaseDomCompression(symbolId);
            _tradingSupervisor.ProcessDomCompressionModeChange(symbolId);
            EventsHelper.InvokeEventHandler(ModelDataChanged, this, EventArgs.Empty);
        }

        #endregion

        #region Private methods.
        private PriceKey? getPrice(SymbolId symbolId, TradingEntityId tradingEntityId, int distance)
        {
            // Forces a start, so getPrice and the callers that use it, GetPriceAsPlainText and the
            // focused-cell handler, can start the controller.
            checkAndStartIfNecessary();
            var priceType = convertTradingEntityIdToPriceType(tradingEntityId);

            IContractCustomPriceCalculator contractCustomPriceCalculator =
                _tradingSupervisor.GetPriceCalculator(symbolId, priceType);

            // Null when the supervisor has no calculator for this symbol and price type. Otherwise
            // it is the calculator's last price at the given distance, which can itself be null.
            return contractCustomPriceCalculator == null ? null : contractCustomPriceCalculator.GetLastPrice(distance);
        }

        private IContractAccountTradingPreferences getTradingPreferences(SymbolId symbolId)
        {
            SymbolSpecification symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);
            // Preferences are keyed by the symbol's preference symbol and the account currently
            // held by the state provider.
            IContractAccountTradingPreferences tradingPreferences =
                _tradingPreferencesProvider.GetContractAccountTradingPreferences(symbolSpecification.PreferenceSymbol,
                                                                                 _tradingStateProvider.AccountData.AccountId);
            return tradingPreferences;
        }

        /// <summary>
        /// Called only from Start, after every manager exists. Each subscription added here needs a
        /// matching removal in unsubscribeFromEvents.
        /// </summary>
        private void subscribeToEvents()
        {
            _rowStateManager.DataLayoutChanged += onRowStateManagerDataLayoutChanged;
            _tradingSupervisor.ModelDataChanged += onTradingSupervisorModelDataChanged;
            _tradingPreferencesProvider.TradingPreferencesChanged += onTradingPreferencesChanged;
            _tradingStateProvider.ConnectionStatusChanged += onTradingConnectionStatusChanged;
            _tradingStateProvider.EnablementChanged += onTradingStateProviderEnablementChanged;
            _tradingStateProvider.AccountChanged += onTradingStateProviderAccountChanged;
            _contractRootSettingsProvider.ContractRootSettingsChanged += onContractRootSettingsChanged;
            _orderSizeResetManager.ResetOrderSizeToDefaultOccured += onResetOrderSizeToDefaultOccured;
            DetailedDomManager.DetailedDomViewAvailabilityChanged += onDetailedDomViewAvailabilityChanged;
            DetailedDomManager.DetailedDomButtonStateChanged += onDetailedDomButtonStateChanged;
            _control.GridControl.GridStyleChanged += onGridControlStyleChanged;
            _control.GridControl.FocusedCellDataChanged += onGridControlFocusedCellDataChanged;
        }

        private void onTradingPreferencesChanged(object sender, EventArgs eventArgs)
        {
            // The reset manager is checked for null because it is created only in Start and nulled
            // in Dispose.
            if (_orderSizeResetManager != null)
            {
                _orderSizeResetManager.OnTradingPreferencesChanged();
            }
            // Refreshes the detailed DOM and the supervisor, then raises ModelDataChanged so the
            // view redraws with the new preferences.
            if (IsStarted)
            {
                DetailedDomManager.OnTradingPreferencesChanged();
                _tradingSupervisor.OnTradingPreferencesChanged();
                onModelDataChanged();
            }
        }

        private void onResetOrderSizeToDefaultOccured(object sender, DataEventArgs<SymbolId> e)
        {
            // Fired by the reset manager for one symbol; the supervisor puts that symbol's order
            // size back to its default.
            _tradingSupervisor.ResetOrderSize(e.Data);
        }

        private void unsubscribeFromEvents()
        {
            // Nothing is attached before Start, so an unstarted controller has nothing to detach.
            if(!IsStarted)
            {
                return;
            }

            _rowStateManager.DataLayoutChanged -= onRowStateManagerDataLayoutChanged;

            // Null checks cover members that Dispose may already have nulled.
            if(_tradingSupervisor != null)
            {
                _tradingSupervisor.ModelDataChanged -= onTradingSupervisorModelDataChanged;
            }
            if( _orderSizeResetManager != null )
            {
                _orderSizeResetManager.ResetOrderSizeToDefaultOccured -= onResetOrderSizeToDefaultOccured;
            }
            if (_tradingPreferencesProvider != null)
            {
                _tradingPreferencesProvider.TradingPreferencesChanged -= onTradingPreferencesChanged;
            }
            if(_tradingStateProvider != null)
            {
                _tradingStateProvider.ConnectionStatusChanged -= onTradingConnectionStatusChanged;
                _tradingStateProvider.EnablementChanged -= onTradingStateProviderEnablementChanged;
                _tradingStateProvider.AccountChanged -= onTradingStateProviderAccountChanged;
            }
            _contractRootSettingsProvider.ContractRootSettingsChanged -= onContractRootSettingsChanged;
            DetailedDomManager.DetailedDomViewAvailabilityChanged -= onDetailedDomViewAvailabilityChanged;
            DetailedDomManager.DetailedDomButtonStateChanged -= onDetailedDomButtonStateChanged;
            _control.GridControl.GridStyleChanged -= onGridControlStyleChanged;
            _control.GridControl.FocusedCellDataChanged -= onGridControlFocusedCellDataChanged;
        }

        private void onDetailedDomViewAvailabilityChanged(object sender, EventArgs e)
        {
            // Re-raised with this controller as the sender.
            EventsHelper.InvokeEventHandler(DetailedDomViewAvailabilityChanged, this, EventArgs.Empty);
        }

        private void onDetailedDomButtonStateChanged(object sender, EventArgs e)
        {
            // A change in the detailed DOM button state only asks the view to redraw.
            onModelDataChanged();
        }

        private void onGridControlStyleChanged(object sender, EventArgs e)
        {
            // Grid style events can arrive when the controller is not started, so this handler
            // tests IsStarted itself.
            if (!IsStarted)
            {
                return;
            }
            DetailedDomManager.OnGridStyleChanged();
        }

        private void onGridControlFocusedCellDataChanged(object sender, EventArgs e)
        {
            var focusedRow = _control.GridControl.FocusedCellData.FocusedRow;
            var focusedColumn = _control.GridControl.FocusedCellData.FocusedColumn;

            // Only a focused cell in a price column updates the selected price; any other cell is
            // ignored.
            if (focusedRow == null || focusedColumn == null || focusedColumn.Match(ColumnTypeFilter.PriceColumnFilter) == false)
            {
                return;
            }

            var dom = focusedRow.ParentRow;
            int distance = 0;
            // A top-level row has distance 0. A child row has its index under the parent plus 1,
            // so the third child, at IndexOf 2, has distance 3.
            if (dom != null)
            {
                distance = dom.ChildRows.IndexOf(focusedRow) + 1;
            }

            // If a column that passes the price filter is of another type, this cast throws
            // InvalidCastException.
            var tradingColumn = (PortfolioMonitorTradingColumn)focusedColumn;
            PriceKey? priceKey = getPrice(focusedRow.SymbolId, tradingColumn.TradingEntityId, distance);
            // When there is no price at that cell, no selection is sent to the detailed DOM.
            if (priceKey == null)
            {
                return;
            }

            DetailedDomManager.SetSelectedPrice(focusedRow.SymbolId, priceKey.Value, distance);
        }

        private void onContractRootSettingsChanged(object sender, EventArgs e)
        {
            // Forwards the settings change to the supervisor.
            _tradingSupervisor.OnContractRootSettingsReceived();
        }

        private void checkAndStartIfNecessary()
        {
            if(IsStarted)
            {
                return;
            }

            // A forced start is logged as an error with the stack trace so the call site can be
            // found. Start still fails its verification if Initialize was not called.
            Log.Error("[TradingController.checkAndStartIfNecessary] Trading controller wasn't properly started. Forcing to start. Stack trace: {0}.", Environment.StackTrace);
            Start();
        }

        private void onTradingAccountChanged()
        {
            // The supervisor, reset manager and detailed DOM exist only after Start, but the
            // notifications manager always needs the account change.
            if (IsStarted)
            {
                _tradingSupervisor.OnTradingAccountChanged();
                _orderSizeResetManager.OnTradingAccountChanged();
                DetailedDomManager.OnTradingAccountChanged();
            }
            _tradingNotificationsManager.OnTradingAccountChanged();
        }

        private PriceType convertTradingEntityIdToPriceType(TradingEntityId tradingEntityId)
        {
            // GetTradingEntitySpecification forces a start and reads the column metadata for the
            // entity's type.
            var entityType = GetTradingEntitySpecification(tradingEntityId).TradingEntityType;
            switch (entityType)
            {
                case TradingEntityType.DefaultEntity:
                    return PriceType.Bid;
                case TradingEntityType.AskEntity:
                    return PriceType.Ask;
            }
            // Any entity type other than the two above maps to Unknown.
            return PriceType.Unknown;
        }

        private void onTradingSupervisorModelDataChanged(object sender, EventArgs e)
        {
            // Goes through onModelDataChanged, which drops the event when the controller is not
            // started.
            onModelDataChanged();
        }

        private void onRowStateManagerDataLayoutChanged(object sender, EventArgs e)
        {
            onDataLayoutChanged();
        }

        private void onDataLayoutChanged()
        {
            // Logs and suppresses the event when not started.
            if(!IsStarted)
            {
                Log.Error("[TradingController.onDataLayoutChanged] Trading controller is not started. Event is not fired.");

                return;
            }
            EventsHelper.InvokeEventHandler(DataLayoutChanged, this, EventArgs.Empty);
        }

        private void onModelDataChanged()
        {
            // Logs and suppresses the event when not started.
            if (!IsStarted)
            {
                Log.Error("[TradingController.onModelDataChanged] Trading controller is not started. Event is not fired.");

                return;
            }
            EventsHelper.InvokeEventHandler(ModelDataChanged, this, EventArgs.Empty);
        }

        private void onTradingConnectionStatusChanged(object sender, EventArgs e)
        {
            // Subscribed only in Start, so the supervisor and the reset manager are already built
            // when this runs.
            _tradingNotificationsManager.OnTradingConnectionStatusChanged();
            _tradingSupervisor.OnTradingConnectionStatusChanged();
            _orderSizeResetManager.OnTradingConnectionStatusChanged();
        }

        private void onTradingStateProviderEnablementChanged(object sender, DataEventArgs<bool> e)
        {
            // Passes the instrument enablement value to the supervisor and lets the reset manager
            // react.
            _tradingSupervisor.OnInstrumentEnablementReceived(e.Data);
            _orderSizeResetManager.OnTradingEnablementChanged();
        }

        private void onTradingStateProviderAccountChanged(object sender, DataEventArgs<AccountData> e)
        {
            // Internal parts switch account first, so AccountUpdated subscribers already see the
            // updated state.
            onTradingAccountChanged();
            EventsHelper.InvokeEventHandler(AccountUpdated, this, e);
        }

        private void initializeOnStart()
        {
            // Registers every symbol that the symbol supervisor already knows; AddSymbol skipped
            // these managers while the controller was not started.
            foreach (SymbolId symbolId in _symbolSupervisor.GetSymbolIds())
            {
                DetailedDomManager.AddSymbol(symbolId);
                DomCompressionModeManager.AddSymbol(symbolId);
                _tradingSupervisor.AddSymbol(symbolId);
            }
            // Passes the enablement-received state, because the supervisor did not exist when the
            // provider received it.
            _tradingSupervisor.OnInstrumentEnablementReceived(_tradingStateProvider.IsEnablementReceived);

            // Without a parked account the supervisor is told about the current account. Otherwise
            // the parked id goes through SetTradingAccountId, which now takes the started path.
            if(_accountId == null)
            {
                _tradingSupervisor.OnTradingAccountChanged();
            }
            else
            {
                SetTradingAccountId(_accountId);

                _accountId = null;
            }

            // Each pending setting is applied through its public setter, which now applies it, and
            // is then cleared to null.
            if(_isSweepModeEnabled != null)
            {
                SetSweepMode(_isSweepModeEnabled.Value);

                _isSweepModeEnabled = null;
            }
            if (_toRequestImpliedVolume != null)
            {
                SetToRequestImpliedVolume(_toRequestImpliedVolume.Value);
                _toRequestImpliedVolume = null;
            }
            if(_highlightLastTrade != null)
            {
                SetToHighlightLastTrade(_highlightLastTrade.Value);

                _highlightLastTrade = null;
            }

            // A final enablement refresh for the detailed DOM and the supervisor after all
            // settings are in place.
            DetailedDomManager.OnEnablementChanged();
            _tradingSupervisor.OnEnablementChanged();
        }

        private bool containsTradingEntities()
        {
            // False before Start, so a controller that has not started serializes no supervisor,
            // detailed DOM or compression data.
            return IsStarted && _tradingSupervisor.GetTradingEntityIds().Count > 0;
        }

        #endregion

        #region serialization
        private void serializeRecentVersion(IBitWriter archive)
        {
            // The version 2 layout is the state provider, a bool flag, then the supervisor,
            // detailed DOM and compression manager only when the flag is true. The
            // deserializeVersionN methods read these parts in the same order.
            SerializationUtils.Serialize(archive, _tradingStateProvider);

            bool containsTradingEntities = this.containsTradingEntities();
            archive.WriteBool(containsTradingEntities);

            if (containsTradingEntities)
            {
                SerializationUtils.Serialize(archive, _tradingSupervisor);
                SerializationUtils.Serialize(archive, DetailedDomManager);
                SerializationUtils.Serialize(archive, DomCompressionModeManager);
            }
        }

        /// <summary>
        /// Returns whether trading entities followed in the archive, so that newer readers know
        /// whether trailing sections are present.
        /// </summary>
        private bool deserializeVersion0(IBitReader archive)
        {
            SerializationUtils.Deserialize(archive, _tradingStateProvider);
            // Updates the account consumers and the context manager right after the state provider
            // is read, which can happen before Start.
            onTradingAccountChanged();
            _tradingContextManager.SetAccount(_tradingStateProvider.AccountData.AccountId.GatewayAccountId);

            bool containsTradingEntities = archive.ReadBool();

            // With no entities the controller is not started, and no further sections are read.
            if (!containsTradingEntities)
                return false;

            Start();
            SerializationUtils.Deserialize(archive, _tradingSupervisor);
            // Derived from the restored supervisor, so the flag is true only when at least one
            // entity came back.
            _tradingEnablementsHolder.HasTradingColumns = this.containsTradingEntities();
            // The notifications manager gets the mode that the restored supervisor now reports.
            _tradingNotificationsManager.SetWorkingOrdersForAllAccountsMode(WorkingOrdersForAllAccountsMode);

            return true;
        }

        private bool deserializeVersion1(IBitReader archive)
        {
            var result = deserializeVersion0(archive);
            if (result)
            {
                // Version 1 adds the detailed DOM section after the version 0 data, and only when
                // entities were present.
                SerializationUtils.Deserialize(archive, DetailedDomManager);
            }
            return result;
        }

        private void deserializeVersion2(IBitReader archive)
        {
            bool result = deserializeVersion1(archive);

            if (result)
            {
                // Version 2 adds the compression modes last, which matches the order written by
                // serializeRecentVersion.
                SerializationUtils.Deserialize(archive, DomCompressionModeManager);
            }
        }
        #endregion
    }
}
