using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget.PriceVolumeTable;

namespace QUAREVIA.Market.UI.Accessories.Contract
{
    /// <summary>
    /// Maps a price of the price/volume table to the nugget region of its price cell: ask cells
    /// sell and bid cells buy at the cell's price; the empty cells at the ends are the market
    /// sell and buy buttons of the best side.
    /// </summary>
    internal static class PriceCellLayoutElement
    {
        public static SpreadNuggetRegion GetPriceCellRegion(DisplayedPrices cellPrice)
        {
            switch (cellPrice)
            {
                case DisplayedPrices.NativeAsk:
                    return SpreadNuggetRegion.NativeAskPriceCellRegion;
                case DisplayedPrices.NativeBid:
                    return SpreadNuggetRegion.NativeBidPriceCellRegion;
                case DisplayedPrices.SyntheticAsk:
                    return SpreadNuggetRegion.SyntheticAskPriceCellRegion;
                case DisplayedPrices.SyntheticBid:
                    return SpreadNuggetRegion.SyntheticBidPriceCellRegion;
                case DisplayedPrices.BestAsk:
                    return SpreadNuggetRegion.AskPriceCellRegionInBestPriceMode;
                case DisplayedPrices.BestBid:
                    return SpreadNuggetRegion.BidPriceCellRegionInBestPriceMode;
                case DisplayedPrices.EmptyAsk:
                    return SpreadNuggetRegion.MarketSellButtonRegionInBestPriceMode;
                case DisplayedPrices.EmptyBid:
                    return SpreadNuggetRegion.MarketBuyButtonRegionInBestPriceMode;
                default:
                    return SpreadNuggetRegion.OutsideRegion;
            }
        }
    }
}
