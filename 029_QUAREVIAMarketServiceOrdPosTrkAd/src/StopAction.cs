/*
 * Values 0 to 3 are stop, stop limit and their trailing forms; values 4 to 7 repeat these four
 * with Qts.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum StopAction
    {
        Stop,
        StopLimit,
        TrailStop,
        TrailStopLimit,
        QtsStop,
        QtsStopLimit,
        QtsTrailStop,
        QtsTrailStopLimit
    }
}
