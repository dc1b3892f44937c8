/*
 * Keeps one live value of a single study expression by subscribing to its time series through an
 * expression provider and caching the last value. SubscribeForValue builds an observer, hooks its
 * value and state events, then refreshes the request state and value. Later observer notifications
 * run the same refresh. ValueChanged fires only when the cached value actually changes. The
 * request state doubles as the subscribed flag, and a null provider marks the expression disabled.
 * Subclasses convert the cached double into T and may add their own subscriptions and a bar
 * offset.
 */
using System;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Expression;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.StudyEngine.Expression
{
    internal abstract class ExpressionBase<T> where T : struct
    {
        #region Fields

        private IExpressionProvider _expressionProvider;

        private TimeSeriesSpecification _timeSeriesSpecification;

        private ExpressionIdentifier _expressionIdentifier;

        private ValueRequestState _valueRequestState;

        /// <summary>
        /// The last effective value, read only while the request state is Valid; null otherwise.
        /// </summary>
        private double? _value;

        private QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<ISeries<TimeStampedArray>> _expressionObserver;
        #endregion

        #region Public Event Handlers

        public event EventHandler ValueChanged;

        #endregion

        #region Constructors

        protected ExpressionBase(IExpressionProvider expressionProvider, TimeSeriesSpecification timeSeriesSpecification, ExpressionIdentifier expressionIdentifier)
        {
            _expressionIdentifier = expressionIdentifier;
            _expressionProvider = expressionProvider;
            _timeSeriesSpecification = timeSeriesSpecification;
            _valueRequestState = ValueRequestState.None;
            Log.Debug("[ExpressionBase.ExpressionBase] : New instance is created: {0}.", _expressionIdentifier);
        }

        #endregion

        #region Public Properties

        public ValueRequestState ValueRequestState
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _valueRequestState;
            }
        }

        /// <summary>
        /// Converted from the cached double on every read by the subclass's ConvertToValue.
        /// </summary>
        public T? Value
        {
            get
            {
                return ConvertToValue(_value);
            }
        }

        #endregion

        #region Public Methods

        public void SubscribeForValue()
        {
            // Calls while already subscribed do nothing, and a disabled expression never
            // subscribes.
            if (IsSubscribed || IsDisabled)
            {
                return;
            }

            Log.Info("[ExpressionBase.SubscribeForValue] : Subscribe for expression: {0}.", _expressionIdentifier);

            subscribe();
            // Refreshing right after subscribing sets the request state, which is what makes
            // IsSubscribed true, and loads any value already available.
            UpdateDynamicData();
        }

        public void UnsubscribeFromValue()
        {
            if (!IsSubscribed)
            {
                return;
            }

            Log.Info("[ExpressionBase.UnsubscribeFromValue] : Unsubscribe from expression: {0}.", _expressionIdentifier);

            unsubscribe();
            // With the observer gone the state becomes None and the value null, which raises
            // ValueChanged if a value was held.
            UpdateDynamicData();
        }

        #endregion

        #region Internal Properties

        internal string ExpressionId
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _expressionIdentifier.Id;
            }
        }

        internal bool IsSubscribed
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // Subscription is inferred from the request state, not from holding an observer.
                return _valueRequestState != ValueRequestState.None;
            }
        }

        internal bool IsDisabled
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _expressionProvider == null;
            }
        }

        #endregion

        #region Internal Methods

        internal void DisableCalculation()
        {
            // Unsubscribes first so the held observer is released and the value cleared. Once the
            // provider is null, IsDisabled is true and SubscribeForValue returns early.
            UnsubscribeFromValue();
            _timeSeriesSpecification = null;
            _expressionProvider = null;
        }

        internal void ReplaceExpression(ExpressionIdentifier expressionIdentifier, TimeSeriesSpecification timeSeriesSpecification)
        {
            ExpressionIdentifier oldExpression = _expressionIdentifier;
            _expressionIdentifier = expressionIdentifier;
            _timeSeriesSpecification = timeSeriesSpecification;
            // The new identifier and specification are stored either way; an unsubscribed
            // expression uses them on its next SubscribeForValue.
            if (!IsSubscribed)
            {
                return;
            }

            Log.Info("[ExpressionBase.ReplaceExpression] : Old expression: {0}. New expression: {1}", oldExpression, _expressionIdentifier);

            // A live subscription is rebuilt so the new observer is created from the new
            // identifier and specification.
            unsubscribe();
            subscribe();
            UpdateDynamicData();
        }

        /// <summary>
        /// Zero by default. Any non-zero offset keeps the lag at 1 in createExpressionObserver,
        /// even in end-of-bar mode.
        /// </summary>
        internal virtual int GetOffset()
        {
            return 0;
        }

        #endregion

        #region Protested Methods

        protected virtual void PerformAdditionalSubscription()
        {

        }

        protected virtual void PerformAdditionalUnsubscription()
        {

        }

        protected virtual ObserverStatus GetStatus()
        {
            return _expressionObserver == null 
                ? ObserverStatus.DataNotAvailable 
                : _expressionObserver.GetState().Status;
        }

        protected abstract T? ConvertToValue(double? value);

        protected void UpdateDynamicData()
        {
            updateValueRequestState();
            UpdateValue();
        }

        protected void UpdateValue()
        {
            double? value = null;
            // Only a Valid request reads the observer's last value; any other state sets the value
            // to null.
            if (_valueRequestState == ValueRequestState.Valid)
            {
                // Get last value.
                value = ExpressionEffectiveValue.Transform(_expressionObserver.GetLast());
            }

            // Nullable comparison returns early for null-to-null and for equal numbers. So 5.0
            // followed by 5.0 raises nothing, while 5.0 followed by null raises ValueChanged once.
            if (value == _value)
            {
                return;
            }

            _value = value;
            InvokeValueChangedEvent();
        }

        protected void InvokeValueChangedEvent()
        {
            EventsHelper.InvokeEventHandler(ValueChanged, this, EventArgs.Empty);
        }

        #endregion

        #region Private Methods

        private QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<ISeries<TimeStampedArray>> createExpressionObserver()
        {
            int offset = GetOffset();
            // Lag is 2 only for end-of-bar recalculation with zero offset and 1 otherwise; for
            // example, end-of-bar with offset 1 gives 1.
            uint lag = (uint)(_timeSeriesSpecification.RecalculationMode == RecalculationMode.EndOfBar() && offset == 0
                ? 2
                : 1);
            try
            {
                return _expressionProvider.SubscribeOnRange(new[] { _expressionIdentifier.Id }, _timeSeriesSpecification, 0, lag);
            }
            catch (Exception exception)
            {
                Log.Error(exception, "[ExpressionBase.createExpressionObserver] : Failed to create expression observer.Constant observer is used instead. {0}",
                    _expressionIdentifier);
                // Any failure yields a constant observer reporting DataNotAvailable, so subscribe
                // always gets a non-null observer to hook and later release.
                return new ConstantObserver<ISeries<TimeStampedArray>>(new ObserverState(ObserverStatus.DataNotAvailable, string.Empty));
            }
        }

        private void subscribe()
        {
            _expressionObserver = createExpressionObserver();
            _expressionObserver.LastChanged += expressionObserverValueChanged;
            _expressionObserver.StateChanged += expressionObserverStateChanged;
            // The subclass hook runs after the expression observer is attached; its counterpart in
            // unsubscribe runs after release.
            PerformAdditionalSubscription();
        }

        private void unsubscribe()
        {
            // Handlers are detached before Release, then the field is set to null so any late
            // notification hits the null guards below.
            _expressionObserver.LastChanged -= expressionObserverValueChanged;
            _expressionObserver.StateChanged -= expressionObserverStateChanged;
            _expressionObserver.Release();
            _expressionObserver = null;
            PerformAdditionalUnsubscription();
        }

        private void expressionObserverStateChanged(object sender, DataEventArgs<ObserverState> args)
        {
            // Notifications are ignored while no observer is held, as after unsubscribe.
            if (_expressionObserver == null)
            {
                return;
            }
            // A state change can alter both the request state and the value, so both are
            // refreshed.
            UpdateDynamicData();
        }

        private void expressionObserverValueChanged(object sender, DataEventArgs<ISeries<TimeStampedArray>> args)
        {
            if (_expressionObserver == null)
            {
                return;
            }

            UpdateValue();
        }

        private void updateValueRequestState()
        {
            _valueRequestState = _expressionObserver == null
                ? ValueRequestState.None
                : GetStatus().Convert();
        }

        #endregion

    }
}
