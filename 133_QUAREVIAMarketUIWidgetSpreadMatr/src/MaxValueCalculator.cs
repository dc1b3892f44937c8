/*
 * Tracks a running maximum that starts at a floor value and relies on ValueRequested subscribers
 * both to hear of changes and to supply a recomputed maximum. A larger value is taken at once.
 * Removing a value that could be the current maximum asks the subscribers for a fresh one, and the
 * floor is passed along in each request.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
    internal class MaxValueCalculator : IMaxValueCalculator
    {
        private readonly decimal _minValue;

        public MaxValueCalculator(decimal minValue)
        {
            _minValue = minValue;
            MaxValue = minValue;
        }

        #region Implementation of IMaxValueCalculator

        public decimal MaxValue { get; private set; }

        public void UpdateMaxValue(decimal newValue)
        {
            // Only a strictly greater value counts, so an equal one raises no event.
            if (newValue > MaxValue)
            {
                MaxValue = newValue;
                OnMaxValueChanged();
            }
        }

        public void ResetMaxValue(decimal obsoleteValue)
        {
            // Ties count as well: with MaxValue 7, resetting 7 recomputes, while resetting 5
            // leaves 7 in place.
            if (obsoleteValue >= MaxValue)
            {
                MaxValue = RequestValues();
                OnMaxValueChanged();
            }
        }

        public event EventHandler<ValueRequestedEventArgs> ValueRequested;

        #region Protected Methods

        protected void OnMaxValueChanged()
        {
            var args = new ValueRequestedEventArgs(true, _minValue);
            EventsHelper.SafeInvoke(ValueRequested,this, args);
        }

        protected decimal RequestValues()
        {
            var args = new ValueRequestedEventArgs(false, _minValue);
            EventsHelper.SafeInvoke(ValueRequested,this, args);
            // The result is whatever MaxRequestedValue holds once SafeInvoke has returned.
            return args.MaxRequestedValue;
        }

        #endregion

        #endregion
    }
}
