/*
 * Buy is 1 and Sell is 2, so the default 0 matches neither.
 */
namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    public enum OrderSide
    {
        Buy = 1,
        Sell = 2,
    }
}
