using System;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    /// <summary>
    /// Flag bits may be combined, so test one with a bitwise and rather than with equality;
    /// NotConnected is the empty set.
    /// </summary>
    [Flags]
    public enum ConnectionStatus
    {
        NotConnected = 0x00000000,
        LoggedOn = 0x00000001,
        Connected = 0x00000002,
        NetworkOk = 0x00000004,
        Unknown = 0x00000080,

        /// <summary>
        /// Same as LoggedOn (024 TradingStateProvider).
        /// </summary>
        LogonComplete = LoggedOn,

        /// <summary>Real-time data link up (128 Observers).</summary>
        Data = 0x00000010,

        /// <summary>No gateway link, the empty set (128 Observers).</summary>
        None = NotConnected,

        /// <summary>Quote (read) link up (128 Observers).</summary>
        Quotes = 0x00000008,

        /// <summary>Order link up; the logged-on bit (128 Observers).</summary>
        Trading = LoggedOn,

        /// <summary>State not known yet, the empty set (128 Observers).</summary>
        Unavailable = NotConnected,

        /// <summary>HasTradingPermission (002 OrderManager; same value as the named member).</summary>
        HasTradingPermission = Trading,
    }
}
