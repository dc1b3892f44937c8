using System;
using System.Collections.Generic;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;

using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    /// <summary>
    /// Implements <see cref="IObserver"/> to allow DataGateway subscriptions on provider responses..
    /// </summary>
    internal sealed class OrdersStatusObserver : IObserver<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>>>, IReleasable, IUnsubscribable
    {
        /// <summary>
        /// Constructor.
        /// Immediately sets provider. If failed to set provider then exception will be thrown.
        /// </summary>
        private OrdersStatusObserver(OrderStatusConsumer consumer, Action<OrdersStatusObserver> releaseMethod)
        {
            _consumer = consumer.EnsureArgumentNotNull("consumer");
            _releaseMethod = releaseMethod.EnsureArgumentNotNull("releaseMethod");

            _last = new List<TypedPair<IOrderState, OrderStatusUpdate>>();

            // Default value.
            _state = new ObserverState(ObserverStatus.Undefined, string.Empty);
        }

        /// <summary>
        /// Create order statistics observer.
        /// </summary>
        public static OrdersStatusObserver Create(
            IOptProviderAccessor accessor,
            AccountProvider accountProvider,
            IAstiEnablementsProvider astiEnablementsProvider,
            OrderFilterData orderFilterData,
            Action<OrdersStatusObserver> releaseMethod)
        {
            // The consumer is created first because the observer constructor requires it to be
            // non-null.
            OrderStatusConsumer orderStatsConsumer = OrderStatusConsumer.Create(accessor, accountProvider, astiEnablementsProvider, orderFilterData);

            OrdersStatusObserver instance = new OrdersStatusObserver(orderStatsConsumer, releaseMethod);
            // Handlers are attached only after construction, so no update can reach a partly built
            // instance.
            orderStatsConsumer.SetProviderFailed += instance.onSetProviderFailed;
            orderStatsConsumer.OrdersStatusUpdated += instance.onOrdersStatusUpdated;
            Log.Info(
                    "[OrdersStatusObserver.Create] " +
                    "Instance with HashCode:{0} for contract: \"{1}\" with account collection:\"{2}\" created.",
                    instance.GetHashCode(),
                    orderFilterData.Symbol,
                    orderFilterData.AccountCollection
                );

            return instance;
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
        public IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>> GetLast()
        {
            return _last;
        }

        /// <summary>
        /// Event to notify subscribers that the state was changed.
        /// </summary>
        /// <remarks>Observer is in <see cref="ObserverStatus.Unavailable"/> state if data is temporary unavailable.</remarks>
        public event DataEventHandler<ObserverState> StateChanged;

        /// <summary>
        /// Event to notify subscribers that new information is available.
        /// </summary>
        public event DataEventHandler<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>>> LastChanged;
        #endregion

        #region IReleasable members
        /// <summary>
        /// See contract description.
        /// </summary>
        public void Release()
        {
            _releaseMethod(this);
        }
        #endregion

        #region IUnsubscribable members
        /// <summary>
        /// See contract.
        /// </summary>
        public void Unsubscribe()
        {
            try
            {
                // Handlers are detached before the consumer is released so no event from a
                // releasing consumer reaches this observer.
                _consumer.SetProviderFailed -= onSetProviderFailed;
                _consumer.OrdersStatusUpdated -= onOrdersStatusUpdated;
                _consumer.Release(); // Observer unsubscribes consumer from provider events.

                // Unsubscribe always ends Unavailable with an empty result, whether release
                // succeeded or failed, and never throws.
                setUnavailableStatus("The instance was released.");
                Log.Info("[OrdersStatusObserver.Unsubscribe] Instance with HashCode:{0} destroyed.", GetHashCode());
            }
            catch (Exception ex)
            {
                setUnavailableStatus("Release failed.");
                Log.Error(ex, "[OrdersStatusObserver] Release failed.");
            }
        }
        #endregion

        /// <summary>
        /// Performs consumer setup routine.
        /// </summary>
        private void onSetProviderFailed(object sender, EventArgs e)
        {
            // A provider failure only reports Unavailable; the observer stays subscribed to the
            // consumer and becomes Ready again on the next update.
            setUnavailableStatus("Failed to set order event provider.");
            Log.Error("[OrdersStatusObserver] Failed to set order event provider.");
        }

        /// <summary>
        /// Event handler - receives new orders state and notifies external subscribers.
        /// </summary>
        private void onOrdersStatusUpdated(object sender, DataEventArgs<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>>> data)
        {
            try
            {
                // The incoming collection replaces the previous one by reference, and GetLast
                // returns it as is.
                _last = data.Data;
                if (_state.Status != ObserverStatus.Ready)
                {
                    // As with the query observer, the first update raises only StateChanged;
                    // LastChanged starts with the second update.
                    _state = new ObserverState(ObserverStatus.Ready, "Data is ready to be observed.");
                    StateChanged.SafeInvoke(this, new DataEventArgs<ObserverState>(_state));
                }
                else
                {
                    LastChanged.SafeInvoke(this, new DataEventArgs<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>>>(_last));
                }
            }
            catch (Exception ex)
            {
                setUnavailableStatus("Failed to update order statistics.");
                // Unlike the query observer, a failure here is rethrown to the consumer raising
                // the event after the state is set to Unavailable.
                throw OrdPosTrkUtil.CreateException(ex, "[OrdersStatusObserver] Failed to update order statistics.");
            }
        }

        /// <summary>
        /// Sets observer status to Unavailable.
        /// </summary>
        private void setUnavailableStatus(string reason)
        {
            // A new empty list is assigned rather than clearing, because _last may be a collection
            // owned by the consumer.
            _last = new List<TypedPair<IOrderState, OrderStatusUpdate>>();
            var lastStatus = _state.Status;
            _state = new ObserverState(ObserverStatus.Unavailable, reason);

            if (lastStatus != _state.Status)
            {
                StateChanged.SafeInvoke(this, new DataEventArgs<ObserverState>(_state));
            }
        }

        private readonly OrderStatusConsumer _consumer;
        private readonly Action<OrdersStatusObserver> _releaseMethod;

        private IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>> _last;
        private ObserverState _state;
    }
}
