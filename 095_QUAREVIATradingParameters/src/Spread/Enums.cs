/*
 * Option sets for spread models: lot alignment, DOM usage, far-from-market behavior, leg order and
 * replace order types, threshold conditions, leg type and overfill handling. LegOrderType and
 * OverfillManagement here are separate types from the Aggregation ones with the same names. They
 * have different members, so a namespace mix-up fails to compile or picks the wrong set.
 */
namespace QUAREVIA.Trading.Parameters.Spread
{
    public enum AlignToStrategyLots
    {
        None,
        SecondaryOnly,
        All
    }

    public enum DomUsageMode
    {
        TopOnly,
        MultiLevels,
        FullSizeWorstPrice,
        FullSizeAveragePrice
    }

    public enum FarFromMarketMode
    {
        NoOrders,
        MoveAwayOnly,
        DontMove
    }

    public enum LegOrderType
    {
        Limit,
        LimitFillAndKill,
        LimitFillOrKill,
        Market
    }

    public enum LegReplaceOrderType
    {
        TrailingLimitSameSide,
        TrailingLimitOppositeSise,
        TrailingLimitLastTrade,
        Payups
    }

    public enum LegThresholdConditionType
    {
        DOMVolume,
        DOMVolumeRelative,
        DOMBBARatio
    }

    public enum LegType
    {
        Price,
        NetChange,
        Yield
    }

    public enum OverfillManagement
    {
        None,
        AutoHedge,
        Avoid
    }
}
