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
        Connected
    }
}
