/*
 * Distinguishes the two symbol model kinds: spread and aggregation.
 */
namespace QUAREVIA.Trading.Parameters
{
    public enum ModelType
    {
        Spread,
        Aggregation
    }
}
