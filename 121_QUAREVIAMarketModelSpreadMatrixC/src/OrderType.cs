/*
 * Stored in a byte; Market is 0, the default, and Limit is 1.
 */
namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    public enum OrderType : byte
    {
        Market,
        Limit,
    }
}
