/*
 * Tracks whether orders can be fetched, and keeps one top-level order subscription plus per-parent
 * child order subscriptions in step with the gateway connection, trading permission, default
 * account and account list. Start attaches handlers to the gateway observer, account sources,
 * child manager and provider factory, then computes CanRequestOrderCollection; Release detaches
 * them and drops all subscriptions. Filter and sorting data are held here and copied into the
 * child manager on every change, so both query alike. Changes tear down or rebuild the provider
 * and raise OrderCollectionChanged so listeners re-read GetOrderCollection. Sorting and, once set
 * up, filter data persist through a version-prefixed archive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingAccountManager;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception;
using OrderFilterData = QUAREVIA.Trading.AlgoOrderMonitor.Domain.OrderFilterData;
using OrderStatus = QUAREVIA.Trading.AlgoOrderMonitor.Domain.OrderStatus;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    /// <summary>
    ///     Manages orders.
    /// </summary>
    /// <remarks>
    ///     The collection of orders may be unavailable due to account connection status changes, gateway connection status
    ///     changes, etc.
    ///     To check if the order collection can be requested check the <see cref="CanRequestOrderCollection" /> property.
    /// </remarks>
    internal sealed partial class OrderManager : IReleasable, IArchiveSerializable
    {
        /// <summary>
        /// Written first by Serialize; Deserialize accepts no other value.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0;

        private readonly IOrdPosTrkAdapter _ordPosTrkAdapter;
        private readonly OrderProviderFactory _orderProviderFactory;
        private readonly ITradingAccountManager _tradingAccountManager;

        /// <summary>
        /// Created in Start and released and nulled in Release; while null,
        /// canRequestOrderCollection reports false.
        /// </summary>
        private IObserver<ConnectionState> _gatewayConnectionObserver;
        /// <summary>
        /// The current top-level subscription; null means not subscribed, and most methods branch
        /// on that.
        /// </summary>
        private IOrderCollectionProvider _orderCollectionProvider;
        /// <summary>
        /// Last count given to RequestOrderCollection, reused whenever the provider is rebuilt by
        /// subscribeOrderCollection.
        /// </summary>
        private int _ordersCountToRequest;
        private OrderFilterData _orderFilterData;
        private OrderSortingData _orderSortingData;
        /// <summary>
        /// Set by the first subscribe and restored by Deserialize; while false, becoming
        /// requestable resets the account filter to the default account.
        /// </summary>
        private bool _filterDataIsInitialized;
        /// <summary>
        /// Receives a copy of every filter and sorting change so child queries match the top-level
        /// one.
        /// </summary>
        private ChildOrderManager _childOrderManager;

        /// <summary>
        ///     Creates new instance of <see cref="OrderManager" />.
        /// </summary>
        /// <param name="ordPosTrkAdapter">ORD/POS/TRK adapter.</param>
        /// <param name="ordPosTrkUtility">ORD/POS/TRK adapter utility.</param>
        /// <param name="tradingAccountManager">Trading Account Manager.</param>
        /// <param name="expressionResolutionManager">Expression resolution manager.</param>
        public OrderManager(IOrdPosTrkAdapter ordPosTrkAdapter, IOrdPosTrkUtility ordPosTrkUtility,
            ITradingAccountManager tradingAccountManager, IExpressionResolutionManager expressionResolutionManager)
        {
            _ordPosTrkAdapter = ordPosTrkAdapter;
            _orderProviderFactory = new OrderProviderFactory(_ordPosTrkAdapter, ordPosTrkUtility, expressionResolutionManager);
            _tradingAccountManager = tradingAccountManager;

            _childOrderManager = new ChildOrderManager(_orderProviderFactory);

            // Initial filter: all accounts, empty symbol, current date to current date, all
            // statuses; the accounts are replaced by the default account on the first requestable
            // state.
            _orderFilterData = new OrderFilterData(AccountCollection.FromAllAccounts(), string.Empty, OrderDate.CurrentDate,
                OrderDate.CurrentDate, OrderStatus.All);
            _orderSortingData = new OrderSortingData(SortingCriterion.SubmitTime, SortingOrder.Descending);

            _childOrderManager.SetOrderFilterData(_orderFilterData);
            _childOrderManager.SetOrderSortingData(_orderSortingData);

            _filterDataIsInitialized = false;

            // Stays false until Start evaluates the gateway and account state.
            CanRequestOrderCollection = false;
        }

        /// <summary>
        ///     Shall order collection be retrieved or unsubscribed.
        /// </summary>
        /// <remarks>
        ///     This status depends on:
        ///     <list type="bullet">
        ///         <item> Gateway connection state. </item>
        ///         <item> Customer having trading permission. </item>
        ///         <item> Current trading account. </item>
        ///         <item> Account connection state. </item>
        ///         <item> Selected account. </item>
        ///     </list>
        /// </remarks>
        public bool CanRequestOrderCollection
        {
            get;
            private set;
        }

        /// <summary>
        ///     Starts the order manager.
        /// </summary>
        public void Start()
        {
            try
            {
                // Subscribed first because canRequestOrderCollection treats a null observer as
                // unable to request.
                _gatewayConnectionObserver = _ordPosTrkAdapter.GatewayConnectionProvider.Subscribe();
                _gatewayConnectionObserver.StateChanged += onGatewayConnectionObserverStateChanged;
                _gatewayConnectionObserver.LastChanged += onGatewayConnectionObserverLastChanged;

                _tradingAccountManager.AccountsUpdated += onTradingAccountManagerAccountsUpdated;
                _ordPosTrkAdapter.AccountProvider.AccountConnectionStatusChanged += onAccountProviderAccountConnectionStatusChanged;

                _childOrderManager.OrderCollectionChanged += onOrderCollectionChanged;
                // A mapped symbol is handled like a collection change and raises
                // OrderCollectionChanged.
                _orderProviderFactory.SymbolMapped += onOrderCollectionChanged;

                // Evaluated only after the observer exists and every handler is attached.
                updateCanRequestOrderCollectionState();
            }
            catch (OrdPosTrkException e)
            {
                // Adapter failures during start-up are rethrown wrapped by
                // ExceptionUtility.Create.
                throw ExceptionUtility.Create(e);
            }
        }

        /// <summary>
        ///     Returns the current order collection.
        /// </summary>
        /// <returns>Order collection.</returns>
        public IEnumerable<IOrderState> GetOrderCollection()
        {
            // Without a subscription a new empty list is returned on each call.
            if (_orderCollectionProvider == null)
            {
                return new List<IOrderState>();
            }

            IEnumerable<IOrderState> collection = _orderCollectionProvider.GetOrders();
            // Child orders of every tracked parent are placed first, then the top-level orders;
            // nothing here removes duplicates.
            var cache = new List<IOrderState>();
            foreach (string parentOrderId in _childOrderManager.ParentOrderIds)
            {
                cache.AddRange(_childOrderManager.GetOrderCollection(parentOrderId));
            }

            cache.AddRange(collection);

            return cache;
        }

        /// <summary>
        /// Reads only the child manager; it does not depend on the top-level subscription.
        /// </summary>
        public IEnumerable<IOrderState> GetOrderCollection(string parentOrderId)
        {
            return _childOrderManager.GetOrderCollection(parentOrderId);
        }

        /// <summary>
        ///     Shows if data requests are in progress.
        /// </summary>
        public bool HasDataRequestsInProgress
        {
            // Because && binds tighter than ||, this is true when the provider exists and is busy,
            // or when the child manager is busy.
            get { return _orderCollectionProvider != null && _orderCollectionProvider.HasDataRequestsInProgress ||
                         _childOrderManager.HasDataRequestsInProgress; }
        }

        /// <summary>
        ///     Sets the filter data.
        /// </summary>
        /// <param name="orderFilterData">Filter data.</param>
        public void SetOrderFilterData(OrderFilterData orderFilterData)
        {
            ExceptionUtility.EnsureArgumentNotNull(orderFilterData, "orderFilterData");
            // An equal filter is a no-op and the current subscription stays.
            if (_orderFilterData.Equals(orderFilterData))
            {
                return;
            }

            // Read before unsubscribe nulls the provider, so listeners are told only if a
            // subscription existed.
            bool needNotifySubscribers = _orderCollectionProvider != null;
            // Drops top-level and child subscriptions without rebuilding; the next
            // RequestOrderCollection finds a null provider and subscribes with the new filter.
            unsubscribe();

            _orderFilterData = orderFilterData;
            _childOrderManager.SetOrderFilterData(orderFilterData);

            Log.Info("[OrderManager.SetOrderFilterData] filter data: {0}.", orderFilterData);
            if (needNotifySubscribers)
            {
                onOrderCollectionChanged();
            }
        }

        /// <summary>
        ///     Sets the sorting data.
        /// </summary>
        /// <param name="orderSortingData">Sorting data.</param>
        public void SetOrderSortingData(OrderSortingData orderSortingData)
        {
            ExceptionUtility.EnsureArgumentNotNull(orderSortingData, "orderSortingData");

            // The new sorting is stored and pushed to the child manager even when no resubscribe
            // follows.
            OrderSortingData oldSortingData = _orderSortingData;
            _orderSortingData = orderSortingData;
            _childOrderManager.SetOrderSortingData(orderSortingData);

            // Returns when the sorting is unchanged or the provider already holds every order;
            // otherwise a partial collection must be re-fetched in the new order.
            if (oldSortingData.Equals(_orderSortingData) || _orderCollectionProvider != null && _orderCollectionProvider.AreAllOrdersReceived)
            {
                // We shall only resubscribe when the collection is partial 
                // (since full collection is sorted locally).
                return;
            }

            bool needNotifySubscribers = _orderCollectionProvider != null;
            unsubscribe();

            Log.Info("[OrderManager.SetOrderSortingData] sorting data: {0}.", orderSortingData);
            if (needNotifySubscribers)
            {
                onOrderCollectionChanged();
            }
        }

        /// <summary>
        ///     Informs whether order collection changed.
        /// </summary>
        public event EventHandler OrderCollectionChanged;

        /// <summary>
        ///     Occurs when status of the <see cref="CanRequestOrderCollection" /> is changed.
        /// </summary>
        public event EventHandler<EventArgs> CanRequestOrderCollectionChanged;

        /// <summary>
        ///     Occurs when account collection is changed.
        /// </summary>
        public event EventHandler<EventArgs> AccountCollectionChanged;

        /// <summary>
        ///     Stops to process events as well as releases subscriptions (if any).
        /// </summary>
        public void Release()
        {
            // A null observer means Start never ran or Release already did.
            if (_gatewayConnectionObserver != null)
            {
                _gatewayConnectionObserver.StateChanged -= onGatewayConnectionObserverStateChanged;
                _gatewayConnectionObserver.LastChanged -= onGatewayConnectionObserverLastChanged;
                _gatewayConnectionObserver.Release();
                _gatewayConnectionObserver = null;
            }

            _tradingAccountManager.AccountsUpdated -= onTradingAccountManagerAccountsUpdated;
            _ordPosTrkAdapter.AccountProvider.AccountConnectionStatusChanged -= onAccountProviderAccountConnectionStatusChanged;

            _childOrderManager.OrderCollectionChanged -= onOrderCollectionChanged;
            _orderProviderFactory.SymbolMapped -= onOrderCollectionChanged;

            // Subscriptions are dropped before the factory that created them is disposed.
            unsubscribe();

            _orderProviderFactory.Dispose();
        }

        public void RequestOrderCollection(int ordersCount)
        {
            // Zero or negative counts are rejected before any state changes.
            ExceptionUtility.Verify(ordersCount > 0, "Orders count shall be positive.");

            try
            {
                // Stored first because subscribeOrderCollection reads it when it creates the
                // provider.
                _ordersCountToRequest = ordersCount;
                // With no provider this subscribes only if CanRequestOrderCollection is true, and
                // otherwise returns without raising an event.
                if (_orderCollectionProvider == null)
                {
                    updateOrderCollectionSubscription();
                }
                else
                {
                    _orderCollectionProvider.RequestOrders(_ordersCountToRequest);
                }
            }
            catch (Exception e)
            {
                // Any failure, not only adapter ones, is rethrown wrapped.
                throw ExceptionUtility.Create(e);
            }
        }

        public void RequestChildOrdersCollection(string parentOrderId)
        {
            // Requests made while orders cannot be fetched are ignored silently.
            if (CanRequestOrderCollection == false)
            {
                return;
            }

            try
            {
                _childOrderManager.RequestOrderCollection(parentOrderId);
            }
            catch (Exception e)
            {
                throw ExceptionUtility.Create(e);
            }
        }

        public void ReleaseChildOrdersCollection(string parentOrderId)
        {
            // OrderCollectionChanged is raised only when the child manager reports it released
            // something.
            if(_childOrderManager.UnsubscribeOrderCollection(parentOrderId))
            {
                onOrderCollectionChanged();
            }
        }

        /// <summary>
        ///     Retrieves order filter data.
        /// </summary>
        public OrderFilterData GetOrderFilterData()
        {
            return _orderFilterData;
        }

        /// <summary>
        ///     Retrieves order sorting data.
        /// </summary>
        public OrderSortingData GetOrderSortingData()
        {
            return _orderSortingData;
        }

        #region Implementation of IArchiveSerializable
        public void Serialize(IBitWriter archive)
        {
            Log.Debug("[OrderManager.Serialize] Start. Version: {0}.", SERIALIZATION_VERSION);
            ExceptionUtility.EnsureArgumentNotNull(archive, "archive");

            // Layout: version byte, then the payload written by serializeRecentVersion.
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);

            Log.Debug("[OrderManager.Serialize] Finish.");
        }

        public void Deserialize(IBitReader archive)
        {
            ExceptionUtility.EnsureArgumentNotNull(archive, "archive");
            byte serializationVersion = archive.ReadByte();
            Log.Debug("[OrderManager.Deserialize] Start. Version: {0}.", serializationVersion);

            if (serializationVersion == SERIALIZATION_VERSION)
            {
                deserializeVersion0(archive);
            }
            else
            {
                // Any version other than SERIALIZATION_VERSION is reported through Verify with a
                // false condition.
                ExceptionUtility.Verify(false, "Not supported serialization version {0} of type {1}.", serializationVersion, GetType());
            }

            Log.Debug("[OrderManager.Deserialize] Finish.");
        }
        #endregion

        private void onGatewayConnectionObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            try
            {
                // Re-evaluated before the failure check, so the requestable state drops before the
                // error is reported.
                updateCanRequestOrderCollectionState();

                // A Failed observer status is reported through Verify; errors of both caught types
                // are logged and not rethrown.
                ExceptionUtility.Verify(_gatewayConnectionObserver.GetState().Status != ObserverStatus.Failed,
                    "Failed to get logon status: {0}.", e.Data);
            }
            catch (OrdPosTrkException exc)
            {
                Log.Error(exc, "[OrderManager.onGatewayConnectionObserverStateChanged] Error occurred.");
            }
            catch (AlgoOrderMonitorException exc)
            {
                Log.Error(exc, "[OrderManager.onGatewayConnectionObserverStateChanged] Error occurred.");
            }
        }

        private void onGatewayConnectionObserverLastChanged(object sender, DataEventArgs<ConnectionState> e)
        {
            try
            {
                // Connection status changes, such as losing trading permission, can flip the
                // requestable state.
                updateCanRequestOrderCollectionState();
            }
            catch (OrdPosTrkException exc)
            {
                Log.Error(exc, "[OrderManager.onGatewayConnectionObserverLastChanged] Error occurred.");
            }
        }

        private void onTradingAccountManagerAccountsUpdated(object sender, EventArgs e)
        {
            try
            {
                // Only when the state is requestable and stays so is the account change applied in
                // place; otherwise the transition path runs.
                if (CanRequestOrderCollection && CanRequestOrderCollection == canRequestOrderCollection())
                {
                    // The filter is pruned before resubscribing so the new provider uses the
                    // corrected accounts.
                    correctSelectedAccounts();
                    resubscribe();

                    Log.Info("[OrderManager.onTradingAccountManagerAccountsUpdated] Account collection changed.");
                    // AccountCollectionChanged is raised only on this path, not on state
                    // transitions.
                    EventsHelper.InvokeEventHandler(AccountCollectionChanged, this, EventArgs.Empty);
                    onOrderCollectionChanged();
                }
                else
                {
                    updateCanRequestOrderCollectionState();
                }
            }
            catch (OrdPosTrkException exc)
            {
                Log.Error(exc, "[OrderManager.onTradingAccountManagerAccountsUpdated] Error occurred.");
            }
        }

        private void onAccountProviderAccountConnectionStatusChanged(object sender, DataEventArgs<AccountId> e)
        {
            try
            {
                Log.Info("[OrderManager.onAccountProviderAccountConnectionStatusChanged] AccountId: {0}.", e.Data);
                // Any account's status change rebuilds the whole subscription while requestable
                // and is ignored otherwise.
                if (CanRequestOrderCollection)
                {
                    resubscribe();
                    onOrderCollectionChanged();
                }
            }
            catch (OrdPosTrkException exc)
            {
                Log.Error(exc, "[OrderManager.onAccountProviderAccountConnectionStatusChanged] Error occurred.");
            }
        }

        private void updateOrderCollectionSubscription()
        {
            // Not requestable and not subscribed: nothing to do, and no event is raised.
            if (!CanRequestOrderCollection && _orderCollectionProvider == null)
            {
                return;
            }

            if (CanRequestOrderCollection && _orderCollectionProvider == null)
            {
                subscribeOrderCollection();
            }
            else if (CanRequestOrderCollection && _orderCollectionProvider != null)
            {
                resubscribe();
            }
            else if (!CanRequestOrderCollection && _orderCollectionProvider != null)
            {
                unsubscribe();
            }

            // Raised after any of the three remaining cases.
            onOrderCollectionChanged();
        }

        private IEnumerable<AccountId> getAllAccountIds()
        {
            // Materialized so the Contains check in correctSelectedAccounts does not query the
            // manager again per element.
            return _tradingAccountManager.GetAllAccounts().Select(accountData => accountData.AccountId).ToList();
        }

        private bool canRequestOrderCollection()
        {
            // Requires a started observer in Ok status, the trading permission flag in the last
            // connection status, and a default account other than AccountData.Empty.
            if (_gatewayConnectionObserver == null ||
                _gatewayConnectionObserver.GetState().Status != ObserverStatus.Ok)
            {
                return false;
            }

            return _gatewayConnectionObserver.GetLast().Status.Contains(ConnectionStatus.HasTradingPermission) &&
                   !AccountData.Empty.Equals(_tradingAccountManager.GetDefaultAccount());
        }

        /// <summary>
        /// Adapter overloads let one notification serve both EventHandler and
        /// DataEventArgs&lt;string&gt; event signatures.
        /// </summary>
        private void onOrderCollectionChanged(object sender, EventArgs eventArgs)
        {
            onOrderCollectionChanged();
        }

        private void onOrderCollectionChanged(object sender, DataEventArgs<string> eventArgs)
        {
            onOrderCollectionChanged();
        }

        private void onOrderCollectionChanged()
        {
            Log.Info("[OrderManager.onOrderCollectionChanged] Order collection changed.");
            EventsHelper.InvokeEventHandler(OrderCollectionChanged, this, EventArgs.Empty);
        }

        private void updateCanRequestOrderCollectionState()
        {
            // No transition means no filter change and no event.
            if (CanRequestOrderCollection == canRequestOrderCollection())
            {
                return;
            }
            CanRequestOrderCollection = canRequestOrderCollection();

            // Before the first subscribe the account filter is reset to the default account;
            // resetFilterDataToDefaultAccount does nothing when the new state is false.
            if (!_filterDataIsInitialized)
            {
                //Set default account, because we enter correct state.
                resetFilterDataToDefaultAccount();
            }
            else
            {
                // After the first subscribe, accounts that disappeared are pruned instead.
                correctSelectedAccounts();
            }

            // Only the transition to false acts on subscriptions here; becoming true waits for
            // RequestOrderCollection to subscribe.
            if (!CanRequestOrderCollection)
            {
                //Order collection may be unavailable due to account connection status changes, gateway connection status changes, etc.
                updateOrderCollectionSubscription();
            }

            // Raised on every transition in either direction.
            EventsHelper.InvokeEventHandler(CanRequestOrderCollectionChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Drops from the filter the selected accounts that the trading account manager no longer
        /// has; when none of them is left, the filter falls back to the default account.
        /// </summary>
        private void correctSelectedAccounts()
        {
            AccountCollection selectedAccounts = _orderFilterData.AccountCollection;
            // An all-accounts filter is never pruned.
            if (selectedAccounts.AreAllAccounts)
            {
                return;
            }

            var allAccountIds = getAllAccountIds();
            // Example: selected {A, B, C} with manager accounts {A, C, D} leaves {A, C}; 2 differs
            // from 3, so the filter becomes {A, C}; with manager accounts {D} only, nothing
            // remains and the default account is used.
            List<AccountId> remainingAccountIds = selectedAccounts.AccountIds.Where(allAccountIds.Contains).ToList();
            // Every selected account still exists, so the filter is left as is.
            if (remainingAccountIds.Count == selectedAccounts.AccountIds.Count())
            {
                return;
            }

            AccountCollection accountCollection = remainingAccountIds.Count > 0
                ? AccountCollection.FromAccounts(remainingAccountIds)
                : AccountCollection.FromAccount(_tradingAccountManager.GetDefaultAccount().AccountId);
            Log.Info("[OrderManager.correctSelectedAccounts] Selected accounts {0} corrected to {1}.", selectedAccounts, accountCollection);
            _orderFilterData = new OrderFilterData(accountCollection, _orderFilterData.Symbol,
                _orderFilterData.StartDate, _orderFilterData.EndDate, _orderFilterData.OrderStatus);
            // Only the filter is updated; rebuilding the subscription is left to the caller.
            _childOrderManager.SetOrderFilterData(_orderFilterData);
        }

        private void resetFilterDataToDefaultAccount()
        {
            // Skipped after the first subscribe, while not requestable, or when there is no
            // default account.
            if (_filterDataIsInitialized || !CanRequestOrderCollection
                || _tradingAccountManager.GetDefaultAccount() == AccountData.Empty)
            {
                return;
            }

            AccountCollection accountCollection =
                AccountCollection.FromAccount(_tradingAccountManager.GetDefaultAccount().AccountId);
            // Only the accounts are replaced; symbol, dates and status are kept.
            _orderFilterData = new OrderFilterData(accountCollection, _orderFilterData.Symbol,
                _orderFilterData.StartDate, _orderFilterData.EndDate, _orderFilterData.OrderStatus);
            _childOrderManager.SetOrderFilterData(_orderFilterData);
        }

        private void subscribeOrderCollection()
        {
            // From here on, state transitions prune the filter instead of resetting it, and
            // Serialize writes the filter.
            _filterDataIsInitialized = true;
            OrderDate startDate = null;
            OrderDate endDate = null;
            // Dates are sent only for statuses other than All and Parked; for those two, both
            // dates are null.
            if (_orderFilterData.OrderStatus != OrderStatus.All && _orderFilterData.OrderStatus != OrderStatus.Parked)
            {
                startDate = _orderFilterData.StartDate;
                endDate = _orderFilterData.EndDate;
            }

            // The module's filter is converted to the adapter's own OrderFilterData type, with the
            // status mapped by ConvertOrderStatus.
            Market.Service.OrdPosTrkAdapterContract.OrderFilterData filterData = 
                new Market.Service.OrdPosTrkAdapterContract.OrderFilterData(
                    _orderFilterData.AccountCollection,
                    _orderFilterData.Symbol, startDate, endDate,
                    AlgoOrderMonitorUtility.ConvertOrderStatus(_orderFilterData.OrderStatus));

            _orderCollectionProvider = _orderProviderFactory.Create(filterData, _orderSortingData);
            // Uses the count stored by the latest RequestOrderCollection.
            _orderCollectionProvider.RequestOrders(_ordersCountToRequest);
            Log.Info("[OrderManager.subscribeOrderCollection] New order collection requested with parameters {0}.", filterData);

            _orderCollectionProvider.OrderCollectionChanged += onOrderCollectionChanged;
        }

        private void unsubscribeOrderCollection()
        {
            if (_orderCollectionProvider == null)
            {
                return;
            }

            // Detached first so the discarded provider no longer feeds OrderCollectionChanged.
            _orderCollectionProvider.OrderCollectionChanged -= onOrderCollectionChanged;
            _orderCollectionProvider.Unsubscribe();
            _orderCollectionProvider = null;
        }

        private void unsubscribe()
        {
            // Child subscriptions go too, unlike resubscribe, which keeps and rebuilds them.
            _childOrderManager.UnsubscribeAllOrderCollections();
            unsubscribeOrderCollection();
        }

        private void resubscribe()
        {
            unsubscribeOrderCollection();

            // subscribeOrderCollection method dosn't clear child order collections.
            // This process is performed internally.
            subscribeOrderCollection();

            // Children are rebuilt after the new provider, with the filter and sorting already
            // pushed into the child manager.
            _childOrderManager.ResubscribeAllOrderCollections();
        }

        private void serializeRecentVersion(IBitWriter archive)
        {
            // Each data object is written into its own buffer and stored as a length-prefixed byte
            // array.
            IBitWriter writer = new BitWriter();
            _orderSortingData.Serialize(writer);
            archive.WriteCountedByteArray(writer.Bytes);

            // Payload: sorting bytes, then the flag, then filter bytes only when the flag is true.
            archive.WriteBool(_filterDataIsInitialized);
            if (!_filterDataIsInitialized)
            {
                return;
            }

            writer = new BitWriter();
            _orderFilterData.Serialize(writer);
            archive.WriteCountedByteArray(writer.Bytes);
        }

        private void deserializeVersion0(IBitReader archive)
        {
            // Must run before the first subscribe, because a restored filter is meant to replace
            // the default one.
            ExceptionUtility.Verify(_filterDataIsInitialized == false, "Order Manager shouldn't be in initialized state on deserialization.");

            _orderSortingData = new OrderSortingData(new BitReader(archive.ReadCountedByteArray()));
            _childOrderManager.SetOrderSortingData(_orderSortingData);

            // A restored true flag makes later transitions prune the filter rather than reset it
            // to the default account.
            _filterDataIsInitialized = archive.ReadBool();
            if (!_filterDataIsInitialized)
            {
                return;
            }

            _orderFilterData = new OrderFilterData(new BitReader(archive.ReadCountedByteArray()));
            _childOrderManager.SetOrderFilterData(_orderFilterData);
        }
    }
}
