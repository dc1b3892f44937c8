/*
 * Bridges the order-management library's callbacks to the framework's observer contract for two
 * kinds of data: the result of a single order query with its transactions, and the gateway
 * connection state. Each observer is built through a static Create that subscribes it through the
 * provider accessor and starts work at once. If that startup throws, Create undoes the
 * subscription before the error propagates. Consumers read the data through GetState and GetLast
 * after StateChanged reports that data is Available, or that the observer is Unavailable.
 */
using System;
namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    using QUAREVIA.Framework.Service.OptProviderAccessorContract;
    using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
    using ORILib;
    using IGatewayConnectionProvider = ORILib.IGatewayConnectionProvider;

    #region TransactionQueryObserver

    /// <summary>
    /// One-shot observer: Create subscribes to the query provider and sends the query, and the
    /// answer arrives later through ProcessQueryResponse. That call moves the state from Waiting to
    /// Available, or to Unavailable if processing fails.
    /// </summary>
    internal sealed class TransactionQueryObserver : IObserver<IOrderState>, IReleasable, IQueryConsumer
    {
        /// <summary>
        /// Passed to PlaceQueryOrders as the query source identifier.
        /// </summary>
        private const string QUERY_SOURCE = "DotNet.TransactionQueryObserver";

        private readonly IOptProviderAccessor _accessor;
        private readonly IOMFactory _omFactory;

        private IQueryProvider _provider;
        private ObserverState _state;
        /// <summary>
        /// Holds the order state given to Create until a response replaces it with the converted
        /// query result, or with null.
        /// </summary>
        private IOrderState _orderData;

        private TransactionQueryObserver(IOptProviderAccessor accessor, IOMFactory omFactory, IOrderState orderState)
        {
            _accessor = accessor.EnsureArgumentNotNull("accessor");
            _omFactory = omFactory.EnsureArgumentNotNull("omFactory");
            _orderData = orderState.EnsureArgumentNotNull("orderState");
            // Stays Waiting until the query response has been processed.
            _state = new ObserverState(ObserverStatus.Waiting, string.Empty);
        }

        public void Release()
        {
            try
            {
                // Passing null unsubscribes only if a provider is set, then leaves _provider null,
                // so a second Release skips the unsubscribe step.
                setProvider(null);

                Log.Debug("[TransactionQueryObserver.Release] Instance with HashCode:{0} destroyed.", GetHashCode());
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so Release does not throw to its caller.
                Log.Error(e, "[TransactionQueryObserver.Release] Failed.");
            }
        }

        public ObserverState GetState() => _state;

        public IOrderState GetLast() => _orderData;

        public event DataEventHandler<ObserverState> StateChanged;
        public event DataEventHandler<IOrderState> LastChanged;

        public void ProcessQueryResponse(IOMS2CQueryResponse queryResponse)
        {
            try
            {
                queryResponse.VerifyArgumentNotNull("queryResponse");

                // Cleared first, so a response of another type or one without a status list leaves
                // the data null rather than the original order state.
                _orderData = null;
                if (queryResponse is IOMS2CQueryResponseOrderStatus responseOrderStatus)
                {
                    IOMOrderStatusContainer orderStatusList = responseOrderStatus.orderStatusList;
                    if (orderStatusList is not null)
                    {
                        int count = orderStatusList.Count;
                        // The query filters on one gateway order id, so exactly one status is
                        // expected; a count of 0 or 2 fails this check and the catch below reports
                        // Unavailable.
                        QUAREVIAUtils.Verify(count == 1,
                            string.Format("Only one order status was expected here, but {0} had been received.", count));

                        _orderData = OrdPosTrkUtil.Convert(orderStatusList[0]);
                    }
                }

                // A response arriving when the state is already Available fails this check.
                QUAREVIAUtils.Verify(_state.Status != ObserverStatus.Available, "Unexpected status. The method should be called just one time.");

                _state = new ObserverState(ObserverStatus.Available, "Data is ready to be observed.");
                EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
            }
            catch (Exception e)
            {
                Log.Error(e, "[TransactionQueryObserver.ProcessQueryResponse] Failed.");
                // Any failure, including the checks above, becomes an Unavailable state carrying
                // the exception message instead of escaping the library callback.
                _state = new ObserverState(ObserverStatus.Unavailable, e.Message);
                EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
            }
        }

        public static TransactionQueryObserver Create(IOptProviderAccessor accessor, IOrderState orderState, AccountProvider accountProvider)
        {
            try
            {
                accessor.VerifyArgumentNotNull("accessor");
                accountProvider.VerifyArgumentNotNull("accountProvider");
                orderState.VerifyArgumentNotNull("orderState");

                // The account is resolved from the placed order's account id before the observer
                // is constructed.
                IQueryProvider provider = accessor.GetProvider<IQueryProvider>();
                IOMAccount account = accountProvider.GetOmAccount(orderState.PlacedOrder.AccountId);
                IOMFactory omFactory = accessor.GetProvider<IOMFactory>();

                return initializeObserver(new TransactionQueryObserver(accessor, omFactory, orderState), provider, orderState, account);
            }
            catch (Exception e)
            {
                // Every failure here, argument checks included, is rethrown wrapped with this
                // context.
                throw OrdPosTrkUtil.CreateException(e, "[TransactionQueryObserver.Create] Error happened during observer creation and initialization.");
            }
        }

        private static TransactionQueryObserver initializeObserver(TransactionQueryObserver observer, IQueryProvider provider, IOrderState orderState, IOMAccount account)
        {
            try
            {
                // Subscribing must come first, because run uses _provider and the consumer that
                // Subscribe returns.
                IQueryConsumer consumer = observer.setProvider(provider);
                observer.run(consumer, orderState, account);

                Log.Debug("[TransactionQueryObserver.initializeObserver] Instance with HashCode:{0} created.", observer.GetHashCode());

                return observer;
            }
            catch (Exception)
            {
                // Unsubscribes the half-built observer before the original exception is rethrown.
                observer.Release();
                throw;
            }
        }

        private void run(IQueryConsumer consumer, IOrderState orderState, IOMAccount account)
        {
            orderState.VerifyArgumentNotNull("orderState");
            account.VerifyArgumentNotNull("account");

            // The request type is the combined Order and Read connection flags cast to the query
            // request enum.
            _provider.PlaceQueryOrders(consumer, createTransactionsQuery(orderState, account), QUERY_SOURCE,
                (eOMQueryRequestType) (EConnectionState.Order | EConnectionState.Read));
        }

        private IQueryConsumer setProvider(IQueryProvider provider)
        {
            try
            {
                // Drops the previous subscription before storing the new provider, so this method
                // never leaves two subscriptions from one observer.
                if (this._provider is not null)
                {
                    _accessor.Unsubscribe<IQueryConsumer>(this);
                }
                _provider = provider;

                if (this._provider is null)
                {
                    return null;
                }
                // Returns the consumer handed back by Subscribe, and run passes that consumer, not
                // this, to PlaceQueryOrders.
                return _accessor.Subscribe<IQueryProvider, IQueryConsumer>(_provider, this);
            }
            catch (Exception)
            {
                // Clearing on failure makes a later setProvider or Release skip the unsubscribe
                // step.
                _provider = null;
                throw;
            }
        }

        private IOMC2SQueryOrders createTransactionsQuery(IOrderState orderState, IOMAccount account)
        {
            // Library objects are created by interface GUID through the factory, and a null result
            // fails verification.
            IOMC2SQueryOrders query = (IOMC2SQueryOrders)_omFactory.Create(typeof(IOMC2SQueryOrders).GUID);
            QUAREVIAUtils.VerifyNotNull(query, "query");

            query.Filter = createTransactionsQueryFilter(this._omFactory, orderState, account);
            // Results are sorted by time, newest first.
            query.Sort = OrdPosTrkUtil.CreateQueryOrdersSort(this._omFactory, SortingCriterion.Time, SortingOrder.Desc);

            return query;
        }

        private static IOMQueryOrdersFilter createTransactionsQueryFilter(IOMFactory omFactory, IOrderState orderState, IOMAccount account)
        {
            IOMQueryOrdersFilter filter = (IOMQueryOrdersFilter)omFactory.Create(typeof(IOMQueryOrdersFilter).GUID);
            QUAREVIAUtils.VerifyNotNull(filter, "filter");

            filter.accounts = OrdPosTrkUtil.CreateAccountList(omFactory, account);
            filter.Symbol = orderState.PlacedOrder.Symbol;
            // Matches every order status, narrowed to the account, symbol and gateway order id of
            // the placed order, with transactions included.
            filter.ostat = eOMOrderStatFilter.eOMOrderStatFil_ALL;
            filter.OrderID = orderState.GatewayOrderId;
            filter.includetrans = true;

            return filter;
        }
    }

    #endregion

    #region GatewayConnectionObserver

    /// <summary>
    /// Tracks the gateway connection state. Release does not detach the observer itself. It hands
    /// the instance to the callback supplied to Create, and Unsubscribe is the method that detaches
    /// it. The first accepted update raises StateChanged, and later changes raise LastChanged.
    /// </summary>
    public sealed class GatewayConnectionObserver : IObserver<ConnectionState>, IReleasable, IGatewayConnectionConsumer, IUnsubscribable
    {
        private readonly IOptProviderAccessor _accessor;
        private readonly Action<GatewayConnectionObserver> _releaseMethod;

        private IGatewayConnectionProvider _provider;
        private ConnectionState _connectionState;
        private ObserverState _state;

        private GatewayConnectionObserver(IOptProviderAccessor accessor, Action<GatewayConnectionObserver> releaseMethod)
        {
            _accessor = accessor.EnsureArgumentNotNull("accessor");
            _releaseMethod = releaseMethod.EnsureArgumentNotNull("releaseMethod");

            _state = new ObserverState(ObserverStatus.Waiting, string.Empty);
            // Serves as the baseline for the duplicate check in updateState.
            _connectionState = new ConnectionState(ConnectionStatus.Unavailable, string.Empty);
        }

        public void Release() => _releaseMethod.Invoke(this);

        public void Unsubscribe()
        {
            try
            {
                setProvider(null);
                // Set directly, so no StateChanged is raised on a successful unsubscribe.
                _state = new ObserverState(ObserverStatus.Unavailable, "The instance was released.");

                Log.Info("[GatewayConnectionObserver.Unsubscribe] Instance with HashCode:{0} destroyed.", GetHashCode());
            }
            catch (Exception e)
            {
                // Raises StateChanged only if the status was not already Unavailable.
                setUnavailableStatus("Release failed.");
                Log.Error(e, "[GatewayConnectionObserver] Release failed.");
            }
        }

        public ObserverState GetState() => _state;

        public ConnectionState GetLast() => _connectionState;

        public event DataEventHandler<ObserverState> StateChanged;

        public event DataEventHandler<ConnectionState> LastChanged;

        /// <summary>
        /// Uses only state and stateText and ignores the server address, trader id and timeout.
        /// Exceptions are logged and swallowed, so this callback does not throw back into the
        /// provider.
        /// </summary>
        public void UpdateState(EConnectionState state, string stateText, string serverAddress, int gwTraderId, int inactivityTimeout)
        {
            try
            {
                updateState(state, stateText);
            }
            catch (Exception e)
            {
                Log.Error(e, "[GatewayConnectionObserver] Failed to update status.");
            }
        }

        public void UpdateLogonState(ELogonState state, int secondsToWait, string stateDescription)
        {
            // Nothing to do.
        }

        public void UpdateDemoMode(bool isDemoMode)
        {
            // Nothing to do.
        }

        public static GatewayConnectionObserver Create(IOptProviderAccessor accessor, IGatewayConnectionProvider provider, Action<GatewayConnectionObserver> releaseMethod)
        {
            try
            {
                accessor.VerifyArgumentNotNull("accessor");
                provider.VerifyArgumentNotNull("provider");
                releaseMethod.VerifyArgumentNotNull("releaseMethod");

                return initialize(new GatewayConnectionObserver(accessor, releaseMethod), provider);
            }
            catch (OrdPosTrkException)
            {
                // Exceptions that are already OrdPosTrkException pass through unchanged, and
                // others are logged and wrapped once.
                throw;
            }
            catch (Exception e)
            {
                Log.Error(e, "[GatewayConnectionObserver] Create failed.");
                throw new OrdPosTrkException("[GatewayConnectionObserver] Error happened during observer creation and initialization.", e);
            }
        }

        private void setProvider(IGatewayConnectionProvider provider)
        {
            try
            {
                if (this._provider is not null)
                {
                    _accessor.Unsubscribe<IGatewayConnectionConsumer>(this);
                }
                _provider = provider;

                if (this._provider is not null)
                {
                    _accessor.Subscribe<IGatewayConnectionProvider, IGatewayConnectionConsumer>(_provider, this);
                }
            }
            catch (Exception)
            {
                _provider = null;
                throw;
            }
        }

        private void updateState(EConnectionState state, string stateText)
        {
            ConnectionState connectionState = new(convert(state), stateText);
            // An update equal to the stored connection state is ignored and raises no event.
            if (_connectionState.Equals(connectionState))
            {
                return;
            }
            // Only a changed state reaches here, so each event below reflects a real transition.
            _connectionState = connectionState;

            Log.Info("[GatewayConnectionObserver] New connection status - {0}.", _connectionState);

            // The first accepted update flips the state to Available and raises only StateChanged,
            // and later ones raise only LastChanged. After Unsubscribe has set Unavailable, the
            // next update takes the first branch again.
            if (_state.Status != ObserverStatus.Available)
            {
                _state = new ObserverState(ObserverStatus.Available, "Data is ready to be observed.");
                EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
            }
            else
            {
                EventsHelper.SafeInvoke(LastChanged, this, new DataEventArgs<ConnectionState>(_connectionState));
            }
            Log.Debug("[GatewayConnectionObserver] Connection state updating is finished.");
        }

        private static GatewayConnectionObserver initialize(GatewayConnectionObserver instance, IGatewayConnectionProvider provider)
        {
            try
            {
                instance.setProvider(provider);
                // Seeds the state from the provider right after subscribing, so a connection
                // already established before subscription is reported.
                instance.updateState(provider.State, provider.StateText);

                Log.Info("[GatewayConnectionObserver.initialize] Instance with HashCode:{0} created.", instance.GetHashCode());

                return instance;
            }
            catch (Exception)
            {
                // Unsubscribe detaches the instance and marks it Unavailable before the error
                // propagates.
                instance.Unsubscribe();
                throw;
            }
        }

        /// <summary>
        /// Maps the flags one by one: for example Read plus Order gives Quotes plus Trading, and a
        /// state with none of the three flags gives None.
        /// </summary>
        private static ConnectionStatus convert(EConnectionState connectionState)
        {
            ConnectionStatus status = ConnectionStatus.None;
            if ((connectionState & EConnectionState.Read) == EConnectionState.Read)
            {
                status |= ConnectionStatus.Quotes;
            }
            if ((connectionState & EConnectionState.Order) == EConnectionState.Order)
            {
                status |= ConnectionStatus.Trading;
            }
            if ((connectionState & EConnectionState.RealtimeData) == EConnectionState.RealtimeData)
            {
                status |= ConnectionStatus.Data;
            }

            return status;
        }

        private void setUnavailableStatus(string reason)
        {
            // Keeps the previous status so that the event fires only on a real change, for example
            // from Available to Unavailable but not from Unavailable to Unavailable.
            ObserverStatus status = _state.Status;
            _state = new ObserverState(ObserverStatus.Unavailable, reason);

            if (status != _state.Status)
            {
                EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
            }
        }
    }

    #endregion
}
