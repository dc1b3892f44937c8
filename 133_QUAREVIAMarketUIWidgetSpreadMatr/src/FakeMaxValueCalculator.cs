/*
 * An IMaxValueCalculator whose MaxValue stays at the constructor's value. The update and reset
 * calls do nothing, and ValueRequested subscriptions are dropped, so no handler is ever called.
 */
using System;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
    internal sealed class FakeMaxValueCalculator : IMaxValueCalculator
    {
        public FakeMaxValueCalculator(int minValue)
        {
            MaxValue = minValue;
        }

        #region Implementation of IMaxValueCalculator

        public decimal MaxValue { get; private set; }

        public event EventHandler<ValueRequestedEventArgs> ValueRequested
        {
            add { }
            remove { }
        }

        public void UpdateMaxValue(decimal newValue)
        {
        }

        public void ResetMaxValue(decimal obsoleteValue)
        {
        }

        #endregion
    }
}
