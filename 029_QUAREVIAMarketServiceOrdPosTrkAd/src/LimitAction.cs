/*
 * Limit is 0 and so the default; TrailLimit is 1.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum LimitAction
    {
        Limit,
        TrailLimit
    }
}
