using System;
using System.Collections.Generic;
using System.Linq;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;

using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapter;

using ORILib;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    using IQueryProvider = ORILib.IQueryProvider;
    /// <summary>
    /// Implements <see cref="IObserver"/> to allow DataGateway subscriptions on provider responses..
    /// </summary>
    internal sealed class OrderQueryObserver : IObserver<IEnumerable<IOrderState>>, IReleasable, IQueryConsumer, IUnsubscribable
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        private OrderQueryObserver(IOptProviderAccessor accessor,
            IOMFactory omFactory,
            AccountProvider accountProvider,
            IAstiEnablementsProvider astiEnablementsProvider,
            Action<OrderQueryObserver> releaseMethod)
        {
            _accessor = accessor.EnsureArgumentNotNull("accessor");
            _omFactory = omFactory.EnsureArgumentNotNull("omFactory");
            _accountProvider = accountProvider.EnsureArgumentNotNull("accountProvider");
            _astiEnablementsProvider = astiEnablementsProvider.EnsureArgumentNotNull("astiEnablementsProvider");
            _releaseMethod = releaseMethod.EnsureArgumentNotNull("releaseMethod");

            // Default value.
            _state = new ObserverState(ObserverStatus.Undefined, string.Empty);
            // Replaced by a new list on each response, so a reference returned by GetLast is a
            // snapshot that is never changed afterwards.
            _ordersData = new List<IOrderState>();
        }

        /// <summary>
        /// Releases observer and releases internal reference.
        /// </summary>
        public void Release()
        {
            // Release only hands this instance back to its owner; the owner decides, by reference
            // count, when Unsubscribe actually runs.
            _releaseMethod(this);
        }

        /// <summary>
        /// Unsubscribes from data.
        /// </summary>
        public void Unsubscribe()
        {
            try
            {
                // Passing null unsubscribes from the current provider and leaves none; any failure
                // is logged here rather than thrown, so teardown never propagates an exception.
                setProvider(null);
                Log.Info("[OrderQueryObserver.Unsubscribe] Instance with HashCode:{0} destroyed.", GetHashCode());
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[OrderQueryObserver] Release failed.");
            }
        }

        #region IObserver Members
        /// <summary>
        /// Returns current state.
        /// </summary>
        /// <remarks>Thread safe method.</remarks>
        /// <returns>Current state.</returns>
        public ObserverState GetState()
        {
            return _state;
        }

        /// <summary>
        /// Returns last received query result.
        /// </summary>
        /// <remarks>Thread safe method.</remarks>
        /// <returns>Last received query response.</returns>
        public IEnumerable<IOrderState> GetLast()
        {
            return _ordersData;
        }

        /// <summary>
        /// Event to notify subscribers that the state was changed.
        /// </summary>
        /// <remarks>Observer is in <see cref="ObserverStatus.Unavailable"/> state if data is temporary unavailable.</remarks>
        public event DataEventHandler<ObserverState> StateChanged;

        /// <summary>
        /// Event to notify subscribers that new information is available.
        /// </summary>
        public event DataEventHandler<IEnumerable<IOrderState>> LastChanged;
        #endregion

        #region IQueryConsumer members
        /// <summary>
        /// Process the response to order query.
        /// </summary>
        public void ProcessQueryResponse(IOMS2CQueryResponse queryResponse)
        {
            try
            {
                queryResponse.VerifyArgumentNotNull("queryResponse");

                // Starting from an empty list means a response that is not an order status response, or carries
                // a null list, leaves the observer with an empty result rather than stale orders.
                var ordersData = new List<IOrderState>();
                var orderStatusResponse = queryResponse as IOMS2CQueryResponseOrderStatus;
                if (orderStatusResponse != null)
                {
                    var orderStatusData = orderStatusResponse.orderStatusList;
                    if (orderStatusData != null)
                    {
                        // The count is read once; the list is indexed from 0 to Count minus 1, so
                        // a list of 3 entries yields indices 0, 1 and 2.
                        int ordersCount = orderStatusData.Count;
                        for (int i = 0; i < ordersCount; i++)
                        {
                            ordersData.Add(OrdPosTrkUtil.Convert(orderStatusData[i]));
                        }
                    }
                }
                else
                {
                    // Note: request processing can be empty (e.g. in case when there are no open orders).
                    // ordersData is already empty and has appropriate state in this case.
                }

                // Update cached orders data and status.
                _ordersData = ordersData;
                if (_state.Status != ObserverStatus.Ready)
                {
                    // The first response only moves the state to Ready and raises StateChanged;
                    // LastChanged is not raised for it, so subscribers read the first data through
                    // GetLast when they see Ready.
                    _state = new ObserverState(ObserverStatus.Ready, "Data is ready to be observed.");
                    StateChanged.SafeInvoke(this, new DataEventArgs<ObserverState>(_state));
                }
                else
                {
                    // Each later response raises LastChanged with the same list instance that
                    // GetLast returns.
                    Log.Error("[OrderQueryObserver.ProcessQueryResponse] Unexpected raise of LastChanged event.");
                    LastChanged.SafeInvoke(this, new DataEventArgs<IEnumerable<IOrderState>>(_ordersData));
                }
            }
            catch (Exception ex)
            {
                // Any failure while converting or notifying drops the data collected so far and
                // reports Unavailable instead of throwing back into the provider callback.
                setUnavailableStatus("Query response processing failed.");
                Log.Error(ex, "[OrderQueryObserver.ProcessQueryResponse] Query response processing failed.");
            }
        }
        #endregion

        /// <summary>
        /// Creates and initializes instance of <see cref="OrderQueryObserver"/> class.
        /// </summary>
        public static OrderQueryObserver Create(IOptProviderAccessor accessor,
            AccountProvider accountProvider,
            IAstiEnablementsProvider astiEnablementsProvider,
            OrderFilterData orderFilterData,
            SortingCriterion sortingCriterion,
            SortingOrder sortingOrder,
            Action<OrderQueryObserver> releaseMethod)
        {
            try
            {
                accessor.VerifyArgumentNotNull("accessor");
                releaseMethod.VerifyArgumentNotNull("releaseMethod");

                // Both providers are fetched before the instance exists, so a failure here leaves
                // nothing subscribed that would need cleanup.
                var provider = accessor.GetProvider<IQueryProvider>();
                var omFactory = accessor.GetProvider<IOMFactory>();

                var instance = new OrderQueryObserver(accessor, omFactory, accountProvider, astiEnablementsProvider, releaseMethod);
                return initialize(instance, provider, orderFilterData, sortingCriterion, sortingOrder);
            }
            catch (OrdPosTrkException)
            {
                // An OrdPosTrkException is passed through unchanged so it is not wrapped a second
                // time; every other exception is logged and wrapped.
                throw;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[OrderQueryProvider] Create failed.");
                throw new OrdPosTrkException("[OrderQueryProvider] Error happened during observer creation and initialization.", ex);
            }
        }

        /// <summary>
        /// Updates DataProvider object and performs any supporting operations for that.
        /// </summary>
        /// <param name="provider">New provider. Can be null to update only.</param>
        /// <returns>IQueryConsumer object that is subscribed to <paramref name="provider"/></returns>
        private IQueryConsumer setProvider(IQueryProvider provider)
        {
            try
            {
                // Unsubscribe from previous provider.
                if (_provider != null)
                {
                    // The previous subscription is removed before the new provider is stored, so
                    // the observer is never subscribed twice through the accessor.
                    _accessor.Unsubscribe(this);
                }

                _provider = provider;
                // The consumer returned by Subscribe, not this instance, is what the query must be
                // placed with.
                return (_provider != null) ? _accessor.Subscribe(_provider, this) : null;
            }
            catch (Exception)
            {
                // On failure the provider reference is dropped, so a later Unsubscribe will not
                // try to unsubscribe a subscription that may not exist.
                _provider = null;
                throw;
            }
        }

        /// <summary>
        /// Creates a request and runs it on server.
        /// </summary>
        private void run(IQueryConsumer consumer,
            OrderFilterData orderFilterData,
            SortingCriterion sortingCriterion,
            SortingOrder sortingOrder)
        {
            try
            {
                // The request type asks for a subscription, so responses keep arriving through
                // ProcessQueryResponse after this first placement.
                _provider.PlaceQueryOrders(consumer, createQuery(orderFilterData, sortingCriterion, sortingOrder), QUERY_SOURCE, eOMQueryRequestType.oqrtSubscribe);
            }
            catch (Exception ex)
            {
                // The state becomes Unavailable before the wrapped exception is thrown, so
                // subscribers see the failure even though initialize then unsubscribes the
                // instance.
                setUnavailableStatus("Fail during query placement.");
                Log.Error(ex, "[OrderQueryObserver] Query placement failed.");
                throw new OrdPosTrkException("[OrderQueryObserver] Error happened during query placement.", ex);
            }
        }

        /// <summary>
        /// Returns instance of query Observers object. See OMC2SQueryObservers on the server.
        /// </summary>
        private IOMC2SQueryOrders createQuery(OrderFilterData orderFilterData, SortingCriterion sortingCriterion, SortingOrder sortingOrder)
        {
            var query = (IOMC2SQueryOrders)_omFactory.Create(typeof(IOMC2SQueryOrders).GUID);
            // The factory result is checked before use because the cast alone does not catch a
            // null result.
            query.VerifyNotNull("query");

            query.Filter = OrdPosTrkUtil.CreateQueryOrdersFilter(_omFactory, _accountProvider, _astiEnablementsProvider, orderFilterData);
            query.Sort = createQueryOrdersSort(sortingCriterion, sortingOrder);
            return query;
        }

        /// <summary>
        /// Returns instance of IOMQueryOrdersSort object.
        /// </summary>
        /// <param name="sortingCriterion">Sorting criterion.</param>
        /// <param name="sortingOrder">Sorting order.</param>
        private IOMQueryOrdersSort createQueryOrdersSort(SortingCriterion sortingCriterion, SortingOrder sortingOrder)
        {
            // The sort list is created with exactly one item, so the query is sorted by a single
            // criterion and order.
            var ordersSortItems = (IOMQueryOrdersSortItemList)_omFactory.CreateCollection(typeof(IOMQueryOrdersSortItemList).GUID, 1);
            ordersSortItems.VerifyNotNull("ordersSortItems");

            var ordersSortItem = ordersSortItems[0];
            try
            {
                // An enum value with no server mapping throws ArgumentOutOfRangeException, which
                // is turned here into a parameter error for the subscription.
                ordersSortItem.criteria = convert(sortingCriterion);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw ex.CreateAndThrow("Error happened during query observer creation: invalid subscription parameter.");
            }
            try
            {
                ordersSortItem.order = convert(sortingOrder);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw ex.CreateAndThrow("Error happened during query observer creation: invalid subscription parameter.");
            }

            var ordersSort = (IOMQueryOrdersSort)_omFactory.Create(typeof(IOMQueryOrdersSort).GUID);
            ordersSort.VerifyNotNull("ordersSort");

            ordersSort.list = ordersSortItems;

            return ordersSort;
        }

        /// <summary>
        /// Updates observer status after some event of interest happened.
        /// </summary>
        private void setUnavailableStatus(string reason)
        {
            // The data is cleared on every call, but StateChanged fires only when the status
            // actually changes, so repeated failures do not notify again.
            _ordersData = new List<IOrderState>();
            var lastStatus = _state.Status;
            _state = new ObserverState(ObserverStatus.Unavailable, reason);

            if (lastStatus != _state.Status)
            {
                StateChanged.SafeInvoke(this, new DataEventArgs<ObserverState>(_state));
            }
        }

        /// <summary>
        /// Additionally prepares instance by subscribing it on provider. Also this method performs exception cleanup if needed,
        /// so it encapsulates all needed object initialization routines after creation.
        /// </summary>
        private static OrderQueryObserver initialize(OrderQueryObserver instance, IQueryProvider provider,
            OrderFilterData orderFilterData, SortingCriterion sortingCriterion, SortingOrder sortingOrder)
        {
            try
            {
                // Subscription must come first because run uses _provider and the consumer it
                // returns.
                var consumer = instance.setProvider(provider);
                instance.run(consumer, orderFilterData, sortingCriterion, sortingOrder);
                Log.Info("[OrderQueryObserver.initialize] Instance with HashCode:{0} created.", instance.GetHashCode());
                return instance;
            }
            catch (Exception)
            {
                // Any failure undoes the subscription before rethrowing, so a half-initialised
                // observer never stays attached to the provider.
                instance.Unsubscribe();
                throw;
            }
        }

        /// <summary>
        /// Converts service sorting criterion parameter to server sorting criterion parameter.
        /// </summary>
        private static eOMSortCriteria convert(SortingCriterion sortingCriterion)
        {
            switch (sortingCriterion)
            {
                case SortingCriterion.Symbol:
                    return eOMSortCriteria.sortCriteriaSymbol;
                case SortingCriterion.AccountId:
                case SortingCriterion.Account:
                    return eOMSortCriteria.sortCriteriaAccount;
                case SortingCriterion.Price:
                    return eOMSortCriteria.sortCriteriaPrice;
                case SortingCriterion.RemainingQuantity:
                    return eOMSortCriteria.sortCriteriaOpenSize;
                case SortingCriterion.Side:
                    return eOMSortCriteria.sortCriteriaSide;
                case SortingCriterion.OrderType:
                case SortingCriterion.GoodType:
                    return eOMSortCriteria.sortCriteriaGooType;
                case SortingCriterion.StopPrice:
                    return eOMSortCriteria.sortCriteriaStopPrice;
                case SortingCriterion.StartTime:
                case SortingCriterion.OrderAckTime:
                    return eOMSortCriteria.sortCriteriaStartTime;
                case SortingCriterion.ExpirationTime:
                    return eOMSortCriteria.sortCriteriaExpirationTime;
                case SortingCriterion.Status:
                case SortingCriterion.OrderStatus:
                    return eOMSortCriteria.sortCriteriaStatus;
                case SortingCriterion.OrderedQuantity:
                    return eOMSortCriteria.eOM_SC_OrderedQty;
                case SortingCriterion.LatestFillTime:
                    return eOMSortCriteria.eOM_SC_LatestFillTime;
                case SortingCriterion.Transactions:
                    return eOMSortCriteria.sortCriteriaNumberTransactions;
                case SortingCriterion.QsignificantChangeTime:
                case SortingCriterion.SortByModificationTime:
                    return eOMSortCriteria.sortCriteriaSignificantChangeTime;
                case SortingCriterion.OrderId:
                    return eOMSortCriteria.sortCriteriaOrderID;
                case SortingCriterion.ClientId:
                    return eOMSortCriteria.sortCriteriaClientOrderID;
                default:
                    // Every SortingCriterion value that is not listed is rejected rather than
                    // mapped to a default criterion.
                    throw new ArgumentOutOfRangeException("sortingCriterion");
            }
        }

        /// <summary>
        /// Converts service sorting order parameter to server sorting order parameter.
        /// </summary>
        private static eOMSortOrder convert(SortingOrder sortingOrder)
        {
            switch (sortingOrder)
            {
                // NotDefined is passed through as the server's undefined order, not treated as an
                // error.
                case SortingOrder.NotDefined:
                    return eOMSortOrder.sortOrderUndefined;
                case SortingOrder.Ascending:
                    return eOMSortOrder.sortOrderAscending;
                case SortingOrder.Descending:
                    return eOMSortOrder.sortOrderDescending;
                default:
                    throw new ArgumentOutOfRangeException("sortingOrder");
            }
        }

        private const string QUERY_SOURCE = "DotNet.OrderQueryObserver";

        private readonly IOptProviderAccessor _accessor;
        private readonly IOMFactory _omFactory;
        private readonly AccountProvider _accountProvider;
        private readonly IAstiEnablementsProvider _astiEnablementsProvider;
        private readonly Action<OrderQueryObserver> _releaseMethod;

        private IQueryProvider _provider;

        private List<IOrderState> _ordersData;
        private ObserverState _state;
    }
}
