/*
 * Direction of a net change; None is 0, the enum's default value.
 */
namespace QUAREVIA.Market.Service.LabelComponents
{
    public enum NetChangeType
    {
        None = 0,
        Flat, // Unchanged
        Negative,
        Positive
    }
}
