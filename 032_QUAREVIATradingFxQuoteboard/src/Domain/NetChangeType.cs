/*
 * Sign of a net change as flat, negative or positive; AuxiliaryPriceData carries it next to the
 * formatted net change.
 */
namespace QUAREVIA.Trading.FxQuoteboard.Domain
{
    internal enum NetChangeType
    {
        Flat, Negative, Positive
    }
}
