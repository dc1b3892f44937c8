namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum AccountConnectionStatus
    {
        /// <summary>
        /// Default value, held by any status that was never set.
        /// </summary>
        Undefined,
        Offline,
        Disconnected,
        Connecting,
        Connected,

        /// <summary>
        /// The account failed to connect (024 TradingStateProvider).
        /// </summary>
        Failed,

        /// <summary>
        /// Disconnected because of a logoff (024 TradingStateProvider).
        /// </summary>
        DisconnectedDueToLogoff,

        /// <summary>Authenticated (128 OrdPosTrkUtil).</summary>
        Authenticated,

        /// <summary>Conditional (128 OrdPosTrkUtil).</summary>
        Conditional,

        /// <summary>Degraded connection (128 OrdPosTrkUtil).</summary>
        DegradedConnection,
    }
}
