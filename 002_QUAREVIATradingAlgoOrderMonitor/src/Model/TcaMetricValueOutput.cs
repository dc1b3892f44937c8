/*
 * Exposes one named metric for one order as a typed value, read through an observer obtained from
 * the metric value provider. Subscribe records the request and, only when subscription is allowed,
 * opens the observer and hooks its state and value events. Each of those events pushes an Update
 * for the order once the observer reports success. UpdateSubscription changes the allowed flag and
 * opens or closes the observer, while keeping the caller's request remembered so a later allow
 * resubscribes. With no observer, the state is NoValue and the value is default.
 */
using System;
using System.Globalization;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Model
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    internal class TcaMetricValueOutput<T> : OrderValueOutputBase<T>
    {
        #region PROTECTED PROPERTIES
        /// <summary>
        /// Null whenever no observer is open; State and GetValue treat null as "no value".
        /// </summary>
        protected IObserver<T> MetricValueObserver;
        protected readonly IOrderState OrderState;
        #endregion

        #region PRIVATE PROPERTIES
        private readonly ITcaMetricValueProvider _metricValueProvider;
        private readonly string _metricName;
        /// <summary>
        /// Remembers that the caller asked for values even while subscription is blocked, so
        /// UpdateSubscription can honour the request later.
        /// </summary>
        private bool _isSubscriptionRequested;
        #endregion

        #region CTOR
        public TcaMetricValueOutput(ITcaMetricValueProvider provider, IOrderState orderState,
            string metricName, bool isSubscriptionAllowed)
        {
            _metricValueProvider = provider;
            OrderState = orderState;
            _metricName = metricName;
            IsSubscriptionAllowed = isSubscriptionAllowed;
            _isSubscriptionRequested = false;
        }
        #endregion

        #region PUBLIC METHODS
        public override ValueRequestState State
        {
            get
            {
                return MetricValueObserver == null
                    ? ValueRequestState.NoValue
                    : ObserverStatusConverter.Convert(MetricValueObserver.GetState().Status);
            }
        }

        public override void Subscribe()
        {
            // Set before the allowed check, so a blocked request is still recorded.
            _isSubscriptionRequested = true;

            if (!IsSubscriptionAllowed)
                return;

            base.Subscribe();

            MetricValueObserver = _metricValueProvider.Subscribe<T>(OrderState.Id, _metricName);

            MetricValueObserver.StateChanged += onMetricValueObserverStateChanged;
            MetricValueObserver.LastChanged += onMetricValueObserverLastChanged;

            // The observer may already hold a successful value when it is opened, so the value is
            // pushed now instead of waiting for the first event.
            if (State == ValueRequestState.Success)
                Update(OrderState);
        }

        public override void Unsubscribe()
        {
            _isSubscriptionRequested = false;

            // Handlers are detached and the field cleared, so State falls back to NoValue and no
            // later event triggers an Update.
            if (MetricValueObserver != null)
            {
                MetricValueObserver.StateChanged -= onMetricValueObserverStateChanged;
                MetricValueObserver.LastChanged -= onMetricValueObserverLastChanged;
                MetricValueObserver.Release();
                MetricValueObserver = null;
            }

            base.Unsubscribe();
        }

        /// <summary>
        /// Tracing allowed true to false with an open observer: the output unsubscribes but keeps
        /// the request flag. A later false to true with State NoValue then calls Subscribe again.
        /// Passing the current value does nothing.
        /// </summary>
        public void UpdateSubscription(bool isSubscriptionAllowed)
        {
            if (IsSubscriptionAllowed == isSubscriptionAllowed)
                return;

            IsSubscriptionAllowed = isSubscriptionAllowed;

            if (isSubscriptionAllowed && _isSubscriptionRequested && State == ValueRequestState.NoValue)
                Subscribe();
            else if (!isSubscriptionAllowed && State != ValueRequestState.NoValue)
            {
                Unsubscribe();
                // Unsubscribe cleared the request flag, but the caller never asked to stop, so it
                // is restored.
                _isSubscriptionRequested = true;
            }
        }

        protected bool IsSubscriptionAllowed { get; private set; }
        #endregion

        #region PROTECTED METHODS
        protected override T GetValue(IOrderState orderState)
        {
            // For the bool?, long? and string types built by the manager, default(T) is null.
            return MetricValueObserver != null ? MetricValueObserver.GetLast() : default(T);
        }

        protected override string GetFormattedValue(IOrderState orderState)
        {
            var value = GetValue();
            // Uses the invariant culture, so 1.5 always renders as "1.5"; a null value renders as
            // an empty string.
            return value != null ? string.Format(CultureInfo.InvariantCulture, "{0}", value) : string.Empty;
        }
        #endregion

        #region EVENT HANDLERS
        private void onMetricValueObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            if (State == ValueRequestState.Success)
                Update(OrderState);
        }

        private void onMetricValueObserverLastChanged(object sender, DataEventArgs<T> e)
        {
            if (State == ValueRequestState.Success)
                Update(OrderState);
        }
        #endregion
    }
}
