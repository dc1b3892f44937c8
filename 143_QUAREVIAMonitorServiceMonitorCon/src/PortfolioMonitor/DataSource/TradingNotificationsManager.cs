/*
 * Watches order status changes for the supervised symbols and turns fills, partial fills and
 * rejected, canceled or expired orders into timed cell notifications, keyed by symbol, price and
 * sometimes order side. Per-symbol order-status and market-data observers exist only while trading
 * is possible and the symbol is enabled. Every change in enablement, connection, account, columns
 * or all-accounts mode releases all observers and rebuilds them. Order updates arrive through
 * LastChanged events, are sorted by status, priced from the latest bid and ask of the matching
 * symbol's market-data observer, and stored through the base class. Cell rendering then queries
 * them by symbol, cell price and side.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Domain.Data.Services;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Model.TradingSupervisor.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.NotificationStates;
using NotificationType = QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource.NotificationType;
using OrderSide = QUAREVIA.Market.Domain.Data.OrderSide;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    /// <summary>
    /// Notification states live in the base class map under TradingNotificationMapKey. Only Create
    /// builds an instance, so the preferences handler is always attached before use.
    /// </summary>
    internal sealed class TradingNotificationsManager :
        NotificationsManagerBase<TradingNotificationMapKey, TradingNotificationStateBase>,
        ITradingNotificationsManager, IVisualTradingNotificationsManager
    {
        // Checkmark notification period 2 seconds.
        private const int CHECKMARK_NOTIFICATION_PERIOD = 2000;

        // Highlighted change notification for rejected or expited orders.
        private const int REJECTED_EXPIRED_NOTIFICATION_PERIOD = 2000;

        private readonly ISymbolSupervisor _symbolSupervisor;
        private readonly IOrderNotificationProvider _orderNotificationProvider;
        /// <summary>
        /// Not readonly: subscribe replaces it with the preferences of the current account on every
        /// rebuild. It stays null until the first subscribe, and until then the notification
        /// settings below keep their default values of false and zero.
        /// </summary>
        private IContractAccountTradingPreferences _contractAccountTradingPreferences;
        private readonly ITradingPreferencesProvider _tradingPreferencesProvider;
        private readonly ITradingEnablementsHolder _tradingEnablementsHolder;
        private readonly IMarketDataProvider _marketDataProvider;

        /// <summary>
        /// The two periods are set in updateTradingPreferences from a seconds preference times
        /// TIME_UTIL.MILLIS_IN_SECOND, so a setting of 3 seconds becomes 3000.
        /// </summary>
        private int _notificationPeriodInMilliseconds;
        private bool _toNotifyOnOrderFill;
        private ChangeBackgroundNotifyMethod _notificationMethod;
        private int _notificationOnPartialFilledPeriodInMilliseconds;
        private bool _toNotifyOnOrderPartialFill;
        private ChangeBackgroundNotifyMethod _notificationPartialFilledMethod;
        /// <summary>
        /// Read in subscribeProviders to choose between all accounts and the single current account
        /// when subscribing to order status.
        /// </summary>
        private bool _workingOrdersForAllAccountsMode;

        /// <summary>
        /// One order-status observer per symbol id. Each has onOrderObserverLastChanged attached,
        /// which must be detached before Release.
        /// </summary>
        private readonly Dictionary<SymbolId, IObserver<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>>>> _orderObservers =
            new Dictionary<SymbolId, IObserver<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>>>>();

        /// <summary>
        /// One market-data observer per symbol id. addNotification uses its last quote for pricing
        /// and skips the notification unless it reports Subscribed.
        /// </summary>
        private readonly Dictionary<SymbolId, IObserver<MarketData>> _marketDataObservers =
            new Dictionary<SymbolId, IObserver<MarketData>>();

        /// <summary>
        /// Last fill size seen for each partially filled order, keyed by the placed order's
        /// ClientId. Repeated updates with an unchanged fill size therefore raise no new
        /// notification.
        /// </summary>
        private readonly Dictionary<string, decimal> _partillyFilledOrdersFillSize = new Dictionary<string, decimal>();

        /// <summary>
        /// Only checks and stores the dependencies. Nothing is subscribed and no event handler is
        /// attached here.
        /// </summary>
        private TradingNotificationsManager(
            ISymbolSupervisor symbolSupervisor,
            IOrderNotificationProvider orderNotificationProvider,
            ITradingPreferencesProvider tradingPreferencesProvider,
            IMarketDataProvider marketDataProvider,
            ITradingEnablementsHolder tradingEnablementsHolder)
        {
            _symbolSupervisor = QUAREVIAUtils.EnsureArgumentNotNull(symbolSupervisor, "symbolSupervisor");
            _orderNotificationProvider = QUAREVIAUtils.EnsureArgumentNotNull(orderNotificationProvider, "orderProvider");
            _tradingPreferencesProvider = QUAREVIAUtils.EnsureArgumentNotNull(tradingPreferencesProvider, "tradingPreferencesProvider");
            _marketDataProvider = QUAREVIAUtils.EnsureArgumentNotNull(marketDataProvider, "marketDataProvider");
            _tradingEnablementsHolder = QUAREVIAUtils.EnsureArgumentNotNull(tradingEnablementsHolder, "tradingEnablementsHolder");
            _workingOrdersForAllAccountsMode = false;
        }

        #region Public methods

        /// <summary>
        /// Subscribes this symbol only if trading is possible and the symbol is enabled. Observers
        /// that already exist for it are kept.
        /// </summary>
        public void AddSymbol(SymbolId symbolId)
        {
            subscribeProviders(symbolId);
        }

        public void RemoveSymbol(SymbolId symbolId)
        {
            unsubscribeProviders(symbolId);
        }

        /// <summary>
        /// Removing first forces both observers to be recreated from the symbol's current
        /// specification.
        /// </summary>
        public void ReplaceSymbol(SymbolId symbolId)
        {
            RemoveSymbol(symbolId);
            AddSymbol(symbolId);
        }

        /// <summary>
        /// Each of these status callbacks rebuilds every subscription, because any of them can
        /// change the result of isTradingPossible.
        /// </summary>
        public void OnTradingEnablementChanged()
        {
            updateSubscription();
        }

        public void OnTradingConnectionStatusChanged()
        {
            updateSubscription();
        }

        public void OnHasTradingColumnsChanged()
        {
            updateSubscription();
        }

        /// <summary>
        /// Passes currentMoment true, so a state counts only if it wants to be drawn right now.
        /// </summary>
        public NotificationType ShallCellDrawNotificationAtCurrentMoment(string symbol, IPortfolioMonitorCell cell, OrderSide? orderSide)
        {
            return getNotificationState(symbol, cell, orderSide, true);
        }

        /// <summary>
        /// Passes currentMoment false, so any stored state for the cell is reported, whatever its
        /// drawing phase.
        /// </summary>
        public NotificationType GetCellNotificationState(string symbol, IPortfolioMonitorCell cell, OrderSide? orderSide)
        {
            return getNotificationState(symbol, cell, orderSide, false);
        }
        #endregion

        /// <summary>
        /// Detaches the preferences handler and releases every observer before the base class
        /// disposes its state.
        /// </summary>
        public override void Dispose()
        {
            _tradingPreferencesProvider.TradingPreferencesChanged -= onTradingPreferencesChanged;
            unsubscribe();

            base.Dispose();
        }

        public static TradingNotificationsManager Create(
            ISymbolSupervisor symbolSupervisor,
            IOrderNotificationProvider orderNotificationProvider,
            ITradingPreferencesProvider tradingPreferencesProvider,
            IMarketDataProvider marketDataProvider,
            ITradingEnablementsHolder tradingEnablementsHolder)
        {
            // Construction and initialize happen together here, so callers never hold an instance
            // without the preferences handler.
            var tradingNotificationManager = new TradingNotificationsManager(symbolSupervisor,
                orderNotificationProvider, tradingPreferencesProvider, marketDataProvider, tradingEnablementsHolder);
            tradingNotificationManager.initialize();
            return tradingNotificationManager;
        }

        public void OnTradingAccountChanged()
        {
            updateSubscription();
        }

        /// <summary>
        /// The mode only takes effect when subscriptions are rebuilt, so the rebuild follows
        /// immediately.
        /// </summary>
        public void SetWorkingOrdersForAllAccountsMode(bool workingOrdersForAllAccountsMode)
        {
            _workingOrdersForAllAccountsMode = workingOrdersForAllAccountsMode;
            updateSubscription();
        }

        private void initialize()
        {
            _tradingPreferencesProvider.TradingPreferencesChanged += onTradingPreferencesChanged;
        }

        /// <summary>
        /// A checkmark is always added for a fill. The background change is added only if the fill
        /// preference is on. The checkmark key has no side and the background key does, so the two
        /// are stored under different keys at the same price.
        /// </summary>
        private void processFilledOrder(IOrderState orderState)
        {
            if (_toNotifyOnOrderFill)
            {
                addNotification(orderState, NotificationType.Background);
            }
            addNotification(orderState, NotificationType.Checkmark);
        }

        /// <summary>
        /// Ignores updates with no fill yet. Example: fill size 5 notifies; a later update still at
        /// 5 is skipped; 8 notifies again. The stored size is updated even when partial-fill
        /// notifications are turned off.
        /// </summary>
        private void proccessPartiallyFilledOrder(IOrderState orderState)
        {
            if (orderState.FillSize <= 0)
            {
                return;
            }
            decimal prevFillSize;
            //if filled size equals previously value do nothing
            if (!_partillyFilledOrdersFillSize.TryGetValue(orderState.PlacedOrder.ClientId, out prevFillSize) || prevFillSize != orderState.FillSize)
            {
                _partillyFilledOrdersFillSize[orderState.PlacedOrder.ClientId] = orderState.FillSize;
                if (_toNotifyOnOrderPartialFill)
                {
                    addNotification(orderState, NotificationType.Background, true);
                }
            }
        }
        
        /// <summary>
        /// Shared by all three order paths. Nothing is stored unless the order's symbol matches a
        /// supervised symbol whose market-data observer is subscribed and a valid price can be
        /// found.
        /// </summary>
        private void addNotification(IOrderState orderState, NotificationType notificationType, bool isPartiallyFilled = false)
        {
            IObserver<MarketData> marketDataObserver;
            var symbolId = findAnySymbolId(orderState.Symbol);
            // Returns silently if no symbol matches, if there is no observer, or if the observer
            // is not currently subscribed.
            if ((symbolId == null) || !_marketDataObservers.TryGetValue(symbolId, out marketDataObserver)
                || (marketDataObserver.GetState().Status != ObserverStatus.Subscribed))
            {
                return;
            }
            double? bidPrice = marketDataObserver.GetLast().BidPrice;
            double? askPrice = marketDataObserver.GetLast().AskPrice;

            // OrdersUtility derives the price from the order and the current bid and ask. NaN
            // means no usable price, and the notification is dropped.
            var price = OrdersUtility.GetOrderPrice(orderState, bidPrice, askPrice);
            if (string.IsNullOrEmpty(orderState.Symbol) || double.IsNaN(price))
            {
                return;
            }

            TradingNotificationMapKey notificationMapKey;
            switch (notificationType)
            {
                // None adds nothing.
                case NotificationType.None:
                    break;
                case NotificationType.Background:
                    var orderSide = convertOrderSide(orderState.Side);
                    // The side is part of the background key, so buy and sell fills at the same
                    // price keep separate states. convertOrderSide can fail verification for an
                    // unknown side.
                    notificationMapKey = createSymbolPriceKey(orderState.Symbol, price, orderSide);
                    AddNotification(notificationMapKey, createBackgroundNotification(orderSide, isPartiallyFilled));
                    break;
                case NotificationType.Checkmark:
                    // Checkmark and rejection states are stored without a side.
                    // getNotificationState finds them through its first, side-free lookup when it
                    // is called with a null side.
                    notificationMapKey = createSymbolPriceKey(orderState.Symbol, price);
                    AddNotification(notificationMapKey,
                        new HighlightNotificationState(NotificationType.Checkmark,
                            CHECKMARK_NOTIFICATION_PERIOD, null));
                    break;
                case NotificationType.ChangeRejectedExpired:
                    notificationMapKey = createSymbolPriceKey(orderState.Symbol, price);
                    // Rejected, canceled or expired orders always blink for the fixed period,
                    // whatever the background preferences say.
                    AddNotification(notificationMapKey,
                        new BlinkingNotificationState(NotificationType.ChangeRejectedExpired,
                            REJECTED_EXPIRED_NOTIFICATION_PERIOD, null));
                    break;
                default:
                    // ArgumentOutOfRangeException derives from ArgumentException, so
                    // processChangedOrders catches and logs it.
                    throw new ArgumentOutOfRangeException(string.Format("Unsupported notification type: {0}.", notificationType));
            }
        }

        private static TradingNotificationMapKey createSymbolPriceKey(string symbol, double price, OrderSide? orderSide = null)
        {
            return new TradingNotificationMapKey(symbol, price, orderSide);
        }

        /// <summary>
        /// Preferences are reloaded for the current account before any symbol is subscribed.
        /// Notifications raised by the new observers therefore use that account's settings.
        /// </summary>
        private void subscribe()
        {
            _contractAccountTradingPreferences = _tradingPreferencesProvider.GetContractAccountTradingPreferences(null, _tradingEnablementsHolder.AccountId);
            updateTradingPreferences();

            // subscribeProviders still checks each symbol's enablement, so disabled symbols are
            // skipped.
            foreach (var symbolId in _symbolSupervisor.GetSymbolIds())
            {
                subscribeProviders(symbolId);
            }
        }

        /// <summary>
        /// Releases everything, whatever the current enablement state. The partial-fill size map is
        /// not cleared here.
        /// </summary>
        private void unsubscribe()
        {
            foreach (var observer in _orderObservers.Values)
            {
                // The handler is detached before Release so that a released observer no longer
                // feeds processChangedOrders.
                observer.LastChanged -= onOrderObserverLastChanged;
                observer.Release();
            }

            foreach (var observer in _marketDataObservers.Values)
            {
                observer.Release();
            }

            _orderObservers.Clear();
            _marketDataObservers.Clear();
        }

        private void onOrderObserverLastChanged(object sender, DataEventArgs<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>>> e)
        {
            processChangedOrders(e.Data);
        }

        /// <summary>
        /// Only updates marked Changed are handled. Statuses other than those listed are ignored.
        /// </summary>
        private void processChangedOrders(IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>> rawOrders)
        {
            if (rawOrders == null)
            {
                return;
            }

            foreach (var temp in rawOrders)
            {
                var orderState = temp.First;
                if (temp.Second == OrderStatusUpdate.Changed)
                {
                    // The try sits inside the loop, so an ArgumentException from one order is
                    // logged and the remaining orders are still processed.
                    try
                    {
                        switch (orderState.Status)
                        {
                            case OrderStatus.Filled:
                            case OrderStatus.SimulatedFilledApproved:
                                processFilledOrder(orderState);
                                break;

                            case OrderStatus.PartiallyFilled:
                                proccessPartiallyFilledOrder(orderState);
                                break;

                            case OrderStatus.Rejected:
                            case OrderStatus.Canceled:
                            case OrderStatus.Expired:
                            case OrderStatus.RejectedByServer:
                                addNotification(orderState, NotificationType.ChangeRejectedExpired);
                                break;
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        Log.Error(ex,
                            "[TradingNotificationManager.processChangedOrders] Undefined order side {0} in order with symbol {1}  and id {2}.",
                            orderState.Side, orderState.Symbol, orderState.GatewayOrderId);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the period and method from the partial-fill preferences when isPartiallyFilled is
        /// true, and from the full-fill preferences otherwise. Each of the three methods maps to
        /// its own state class.
        /// </summary>
        private TradingNotificationStateBase createBackgroundNotification(OrderSide fillingSide, bool isPartiallyFilled)
        {
            var notificationPeriod = isPartiallyFilled ? _notificationOnPartialFilledPeriodInMilliseconds : _notificationPeriodInMilliseconds;
            var notificationMethod = isPartiallyFilled ? _notificationPartialFilledMethod : _notificationMethod;
            switch (notificationMethod)
            {
                case ChangeBackgroundNotifyMethod.Highlight:
                    return new HighlightNotificationState(NotificationType.Background, notificationPeriod, fillingSide);
                case ChangeBackgroundNotifyMethod.Blinking:
                    return new BlinkingNotificationState(NotificationType.Background, notificationPeriod,
                        fillingSide);
                case ChangeBackgroundNotifyMethod.Composite:
                    return new CompositeNotificationState(NotificationType.Background, notificationPeriod, fillingSide);
                default:
                    // An unknown method fails verification and returns null, which is then passed
                    // to AddNotification.
                    QUAREVIAUtils.Verify(false, "[TradingNotificationManager.createNotification] Invalid notification method {0}.",
                        notificationMethod);
                    return null;
            }
        }

        private void onTradingPreferencesChanged(object sender, EventArgs e)
        {
            updateTradingPreferences();
        }

        /// <summary>
        /// Copies preference values into fields so that notification creation does not read the
        /// preferences object each time. It does nothing while no preferences object has been
        /// loaded.
        /// </summary>
        private void updateTradingPreferences()
        {
            if (_contractAccountTradingPreferences != null)
            {
                _toNotifyOnOrderFill = _contractAccountTradingPreferences.NotifyChangeBackgroundOnOrderFill;
                _notificationPeriodInMilliseconds = _contractAccountTradingPreferences.NotifyChangeBackgroundOnOrderFillSeconds * TIME_UTIL.MILLIS_IN_SECOND;
                _notificationMethod = _contractAccountTradingPreferences.NotifyChangeBackgroundOnOrderFillMethod;

                _toNotifyOnOrderPartialFill = _contractAccountTradingPreferences.NotifyChangeBackgroundOnOrderPartialFill;
                _notificationOnPartialFilledPeriodInMilliseconds = _contractAccountTradingPreferences.NotifyChangeBackgroundOnOrderPartialFillSeconds * TIME_UTIL.MILLIS_IN_SECOND;
                _notificationPartialFilledMethod = _contractAccountTradingPreferences.NotifyChangeBackgroundOnOrderPartialFillMethod;
            }
        }

        /// <summary>
        /// Maps the order-tracking adapter's side enum onto the market domain side used in keys.
        /// Any other value fails verification and returns the enum value 0.
        /// </summary>
        private static OrderSide convertOrderSide(QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide orderSide)
        {
            switch (orderSide)
            {
                case QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide.Buy:
                    return OrderSide.Buy;

                case QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide.Sell:
                    return OrderSide.Sell;
            }
            QUAREVIAUtils.Verify(false, string.Format("Undefined order side {0}.", orderSide));
            return 0;
        }

        private void subscribeProviders(SymbolId symbolId)
        {
            // Skips the symbol when trading is off or the symbol is disabled. updateSubscription
            // calls it again after any enablement change.
            if (!isTradingPossible() || !_tradingEnablementsHolder.IsSymbolEnabled(symbolId))
            {
                return;
            }
            QUAREVIAUtils.EnsureArgumentNotNull(symbolId, "symbolId");
            try
            {
                var symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);
                var symbol = symbolSpecification.FullSymbol;
                // Each observer is created only if it is missing, so calling AddSymbol again does
                // not subscribe twice.
                if (!_orderObservers.ContainsKey(symbolId))
                {
                    var accountCollection = _workingOrdersForAllAccountsMode
                        ? AccountCollection.FromAllAccounts()
                        : AccountCollection.FromAccount(_tradingEnablementsHolder.AccountId);

                    // Order status is subscribed by FullSymbol, while market data below uses
                    // LaunchSymbol.
                    var orderObserver = _orderNotificationProvider.SubscribeOnOrdersStatus(symbol, accountCollection);
                    orderObserver.LastChanged += onOrderObserverLastChanged;
                    _orderObservers.Add(symbolId, orderObserver);
                }
                if (!_marketDataObservers.ContainsKey(symbolId))
                {
                    var marketDataObserver = _marketDataProvider.Subscribe(symbolSpecification.LaunchSymbol);
                    _marketDataObservers.Add(symbolId, marketDataObserver);
                }
            }
            catch (OrdPosTrkException ex)
            {
                Log.Error(ex, "[TradingNotificationsManager.subscribeProviders] Failed to subscribe. symbolId: {0}.", symbolId);
                // Rolls back whatever part of the subscription succeeded before the exception, so
                // the symbol is left with both observers or with neither.
                unsubscribeProviders(symbolId);
            }
        }

        /// <summary>
        /// A symbol with no observers is fine: each dictionary lookup simply finds nothing.
        /// </summary>
        private void unsubscribeProviders(SymbolId symbolId)
        {
            QUAREVIAUtils.EnsureArgumentNotNull(symbolId, "symbolId");

            IObserver<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>>> orderObserver;
            if (_orderObservers.TryGetValue(symbolId, out orderObserver))
            {
                orderObserver.LastChanged -= onOrderObserverLastChanged;
                orderObserver.Release();
                _orderObservers.Remove(symbolId);
            }

            IObserver<MarketData> marketDataObserver;
            if (_marketDataObservers.TryGetValue(symbolId, out marketDataObserver))
            {
                marketDataObserver.Release();
                _marketDataObservers.Remove(symbolId);
            }
        }

        /// <summary>
        /// All four conditions must hold: trading enabled, a valid account id, an established
        /// connection and trading columns present.
        /// </summary>
        private bool isTradingPossible()
        {
            return _tradingEnablementsHolder.IsTradingEnabled &&
                   _tradingEnablementsHolder.AccountId.IsValid() &&
                   _tradingEnablementsHolder.IsConnectionEstablished &&
                   _tradingEnablementsHolder.HasTradingColumns;
        }

        /// <summary>
        /// Always unsubscribes first, so when trading stops being possible no observer remains.
        /// </summary>
        private void updateSubscription()
        {
            unsubscribe();
            if (isTradingPossible())
            {
                subscribe();
            }
        }

        /// <summary>
        /// Needs a working-order trading cell to supply the price. With a given side only that key
        /// is checked. With a null side the side-free key and both Buy and Sell keys are checked,
        /// and their flags are combined. Example: a buy fill with background enabled, queried with
        /// a null side, reports both Checkmark and Background.
        /// </summary>
        private NotificationType getNotificationState(string symbol, IPortfolioMonitorCell cell, OrderSide? orderSide, bool currentMoment)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                return NotificationType.None;
            }
            var notifyingCell = cell as IWorkingOrderTradingCell;
            if (notifyingCell == null)
            {
                return NotificationType.None;
            }

            var retVal = NotificationType.None;
            var key = createSymbolPriceKey(symbol, notifyingCell.Price, orderSide);

            retVal = retVal.SetFlag(getNotificationType(key, currentMoment));
            if (orderSide == null)
            {
                key = createSymbolPriceKey(symbol, notifyingCell.Price, OrderSide.Buy);
                retVal = retVal.SetFlag(getNotificationType(key, currentMoment));

                key = createSymbolPriceKey(symbol, notifyingCell.Price, OrderSide.Sell);
                retVal = retVal.SetFlag(getNotificationType(key, currentMoment));
            }
            return retVal;
        }

        /// <summary>
        /// Asks the base class for the stored state. With checkForCurrentMoment the state itself
        /// decides, through ToDrawNotificationAtCurrentMoment, whether to report its type now.
        /// </summary>
        private NotificationType getNotificationType(TradingNotificationMapKey key, bool checkForCurrentMoment)
        {
            TradingNotificationStateBase state;
            if (GetNotificationType(key, out state) != NotificationType.None)
            {
                if (!checkForCurrentMoment || state.ToDrawNotificationAtCurrentMoment())
                {
                    return state.NotificationType;
                }
            }
            return NotificationType.None;
        }

        /// <summary>
        /// Scans the supervised symbols in order and returns the first whose specification matches
        /// the order's symbol, or null if none does.
        /// </summary>
        private SymbolId findAnySymbolId(string symbol)
        {
            foreach (var symbolId in _symbolSupervisor.GetSymbolIds())
            {
                if (_symbolSupervisor.GetSymbolSpecification(symbolId).MatchSymbol(symbol))
                {
                    return symbolId;
                }
            }
            return null;
        }
    }
}
