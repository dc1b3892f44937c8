/*
 * Lists the ways an order can be placed: none, market, at bid or ask, limit and stop at a price
 * with GTC and day variants, and the exact stop forms.
 */
namespace QUAREVIA.Trading.FxQuoteboard.Domain
{
    public enum OrderPlacementAction
    {
        None,

        Market,

        AtBidPrice,
        AtAskPrice,

        LimitAtPrice,
        LimitAtPriceGtc,
        LimitAtPriceDay,

        StopAtPrice,
        StopAtPriceGtc,
        StopAtPriceDay,

        ExactlyStopAtPrice,
        ExactlyStopLimitAtPrice
    }
}
