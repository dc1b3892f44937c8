/*
 * Reduces TradeOperation flag sets with bitwise masks; GetBuySellButtonGroup keeps at most one of
 * Native/Synthetic and one of Market/Limit from a button's operation.
 */
using QUAREVIA.Market.Model.SpreadMatrixContract;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
	internal static class TradeOperationUtils
	{
		public static bool ContainsFlag(TradeOperation flagsContainer, TradeOperation flagToCheck)
		{
			// A flag made of several bits matches only when all of those bits are set in the
			// container.
			return (flagsContainer & flagToCheck) == flagToCheck;
		}

		public static bool ContainsOneFlag(TradeOperation flagsContainer, params TradeOperation[] flags)
		{
			return GetSingleContainedFlag(flagsContainer, flags) != TradeOperation.None;
		}

		public static TradeOperation GetSingleContainedFlag(TradeOperation flagsContainer, params TradeOperation[] flags)
		{
			TradeOperation result = TradeOperation.None;
			foreach (TradeOperation flag in flags)
			{
				if (ContainsFlag(flagsContainer, flag))
				{
					// A second match makes the choice ambiguous, so None is returned; for example,
					// Market|Limit checked against (Market, Limit) gives None.
					if (result != TradeOperation.None)
					{
						return TradeOperation.None;
					}
					result = flag;
				}
			}
			return result;
		}

		public static bool IsNative(TradeOperation flagsContainer)
		{
			return ContainsFlag(flagsContainer, TradeOperation.Native);
		}

		public static bool IsMarket(TradeOperation flagsContainer)
		{
			return ContainsFlag(flagsContainer, TradeOperation.Market);
		}

		public static bool IsLimit(TradeOperation flagsContainer)
		{
			return ContainsFlag(flagsContainer, TradeOperation.Limit);
		}

		public static bool IsSell(TradeOperation flagsContainer)
		{
			return ContainsFlag(flagsContainer, TradeOperation.Sell);
		}

		public static TradeOperation GetBuySellButtonGroup(TradeOperation buttonOperation)
		{
			// For example, Native|Limit|Sell gives Native|Limit, because Sell is in neither list.
			return TradeOperation.None |
				GetSingleContainedFlag(buttonOperation, TradeOperation.Native, TradeOperation.Synthetic) |
				GetSingleContainedFlag(buttonOperation, TradeOperation.Market, TradeOperation.Limit);
		}
	}
}
