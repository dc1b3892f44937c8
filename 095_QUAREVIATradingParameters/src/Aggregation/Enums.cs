/*
 * Order types for an aggregation leg, and per-side overfill handling for the model.
 */
namespace QUAREVIA.Trading.Parameters.Aggregation
{
    public enum LegOrderType
    {
        Limit,
        Market
    }

    public enum OverfillManagement
    {
        Accept,
        Avoid,
        PreserveQueuePosition
    }
}
