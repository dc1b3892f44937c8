/*
 * Extends the price data with a choice of quote dispatcher for each side, exposing each side's
 * dispatcher and whether it is the primary one.
 */
using QUAREVIA.Market.Model.SpreadMatrixContract;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
	internal interface ISpreadNuggetCompositePriceData : ISpreadNuggetPriceData
	{
		bool IsPrimaryDispatcherUsedForAsk { get; }
		bool IsPrimaryDispatcherUsedForBid { get; }
		IQuoteDispatcher AskDispatcher { get; }
		IQuoteDispatcher BidDispatcher { get; }
	}
}
