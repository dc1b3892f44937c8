using System;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    /// <summary>
    /// Bit flags; test with HasFlag, because All is 3.
    /// </summary>
    [Flags]
    public enum TradingPermissions
    {
        /// <summary>No trading allowed.</summary>
        NoPermissions = 0,
        MarketOrdersAllowed = 1,
        LimitOrdersAllowed = 2,
        /// <summary>Market and Limit allowed.</summary>
        All = MarketOrdersAllowed | LimitOrdersAllowed
    }
}
