/*
 * Watches one order's status by wrapping a SingleOrderStatusConsumer and exposing the latest
 * IOrderState together with an observer state. Create builds the consumer, then the observer, then
 * subscribes to the consumer's two events, so nothing raised before subscription is seen. The
 * state moves from Initializing to HasData on the first update, and to Unavailable on provider
 * failure, update failure or Release; StateChanged fires on each status change and LastChanged on
 * each later update.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    internal sealed class SingleOrderStatusObserver : IObserver<IOrderState>
    {
        /// <summary>
        /// Only ArgumentNullException from creating the consumer or the observer is wrapped; other
        /// failures reach the caller as they are.
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedVariable")]
        public static SingleOrderStatusObserver Create(IOptProviderAccessor accessor, IOrderState orderState)
        {
            try
            {
                var consumer = SingleOrderStatusConsumer.Create(accessor, orderState);
                var observer = new SingleOrderStatusObserver(consumer);

                consumer.SetProviderFailed += observer.onSetProviderFailed;
                consumer.OrderStatusUpdated += observer.onOrderStatusUpdated;

                Log.Debug($"[{nameof(SingleOrderStatusObserver)}.{nameof(Create)}] Instance with HashCode:{observer.GetHashCode()} created.");
                return observer;
            }
            catch (ArgumentNullException e)
            {
                throw OrdPosTrkUtil.CreateException(e, $"[{nameof(SingleOrderStatusObserver)}.{nameof(Create)}] Failed.");
            }
        }

        public ObserverState GetState()
        {
            return _state;
        }

        public IOrderState GetLast()
        {
            return _last;
        }

        public event DataEventHandler<ObserverState> StateChanged;
        public event DataEventHandler<IOrderState> LastChanged;

        /// <summary>
        /// Handlers are removed before the consumer is released, so the release cannot call back
        /// into this observer through them. A failure is logged rather than thrown, and the
        /// observer still ends Unavailable, with the reason "Release failed."
        /// </summary>
        public void Release()
        {
            try
            {
                _consumer.SetProviderFailed -= onSetProviderFailed;
                _consumer.OrderStatusUpdated -= onOrderStatusUpdated;

                _consumer.Release();
                setUnavailableStatus("The instance was released.");
                Log.Debug($"[{nameof(SingleOrderStatusObserver)}.{nameof(Release)}] Instance with HashCode:{GetHashCode()} destroyed.");
            }
            catch (Exception e)
            {
                setUnavailableStatus("Release failed.");
                Log.Error(e, $"[{nameof(SingleOrderStatusObserver)}.{nameof(Release)}] Failed.");
            }
        }

        /// <summary>
        /// The state stays Initializing with an empty reason until the first update or a failure.
        /// </summary>
        private SingleOrderStatusObserver(SingleOrderStatusConsumer consumer)
        {
            _consumer = QUAREVIAUtils.EnsureArgumentNotNull(consumer, nameof(consumer));
            _state = new ObserverState(ObserverStatus.Initializing, string.Empty);
        }

        private void onSetProviderFailed(object sender, EventArgs e)
        {
            setUnavailableStatus("Failed to set order event provider.");
            Log.Error("[AccountStatisticsObserver] Failed to set order event provider.");
        }

        private void onOrderStatusUpdated(object sender, DataEventArgs<IOrderState> data)
        {
            try
            {
                _last = data.Data;
                // The first update only raises StateChanged to HasData, not LastChanged, so
                // subscribers should read GetLast when the state changes; every later update
                // raises LastChanged.
                if (_state.Status != ObserverStatus.HasData)
                {
                    _state = new ObserverState(ObserverStatus.HasData, "Data is ready to be observed.");
                    StateChanged.SafeInvoke(this, new DataEventArgs<ObserverState>(_state));
                }
                else
                {
                    LastChanged.SafeInvoke(this, new DataEventArgs<IOrderState>(_last));
                }
            }
            catch (Exception e)
            {
                // On failure the observer turns Unavailable and clears _last, and the wrapped
                // exception goes back to the code that raised the consumer's event.
                setUnavailableStatus("Failed to update order statistics.");
                throw OrdPosTrkUtil.CreateException(e, "[SingleOrdersStatusObserver] Failed to update order statistics.");
            }
        }

        /// <summary>
        /// Clears the last order but raises StateChanged only when the status actually changes, so
        /// a second failure, or a Release after a failure, does not notify again.
        /// </summary>
        private void setUnavailableStatus(string reason)
        {
            _last = null;
            var oldStatus = _state.Status;
            _state = new ObserverState(ObserverStatus.Unavailable, reason);
            if (oldStatus != _state.Status)
            {
                StateChanged.SafeInvoke(this, new DataEventArgs<ObserverState>(_state));
            }
        }

        private readonly SingleOrderStatusConsumer _consumer;
        private IOrderState _last;
        private ObserverState _state;
    }
}
