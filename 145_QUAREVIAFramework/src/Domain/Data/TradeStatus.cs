using System;

namespace QUAREVIA.Framework.Domain.Data
{
    /// <summary>
    /// Trading state of an instrument as the market data report it (bit flags in the two lowest
    /// bits of the trade status value).
    /// </summary>
    [Flags]
    public enum TradeStatus
    {
        /// <summary>
        /// No trading (or no status known).
        /// </summary>
        None = 0,

        /// <summary>
        /// Same as <see cref="None"/>.
        /// </summary>
        NoTrade = None,

        /// <summary>
        /// A call auction is running.
        /// </summary>
        CallAuction = 1,

        /// <summary>
        /// Continuous trading.
        /// </summary>
        Continuous = 2,
    }
}
