/*
 * Static helpers that derive display state from a single leg or from the model.
 */
using QUAREVIA.Trading.Parameters.Spread;
using QUAREVIA.Trading.Presentation.Parameters.RowPresenters;

using Spread = QUAREVIA.Trading.Parameters.Spread;

namespace QUAREVIA.Trading.Presentation.Parameters
{
	public sealed partial class SpreadModelPresenter
	{
		private static bool isIncompleteTimeoutCellEnabled(Spread.Leg leg)
		{
			// The timeout is editable only for a payup replacement on a non-market leg.
			return leg.ReplaceOrder
					&& leg.IsPayup
					&& !(leg.WatchedOrderType == LegOrderType.Market);
		}

		private static double getObservedVolumeMultiplier(Spread.Leg leg)
		{
			// The sign encodes IgnoreObservedMarkets: a multiplier of 2.5 with the flag set is
			// shown as -2.5.
			var volumeMultiplier = leg.VolumeMultiplier;
			var ignoreObservedMarkets = leg.IgnoreObservedMarkets;
			return volumeMultiplier * (ignoreObservedMarkets ? -1 : 1);
		}

		private static bool isProportionAdjustmentModeChecked(Spread.Model model)
		{
			return model.AlignToStrategyLots == AlignToStrategyLots.None;
		}
	}
}
