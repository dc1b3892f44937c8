/*
 * Declares a tracker of a decimal maximum with update and reset calls and a ValueRequested event.
 */
using System;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility
{
	public interface IMaxValueCalculator
	{
		decimal MaxValue { get; }

		void UpdateMaxValue(decimal newValue);
		void ResetMaxValue(decimal obsoleteValue);

		event EventHandler<ValueRequestedEventArgs> ValueRequested;
	}
}
