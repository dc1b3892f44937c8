namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum AggressiveFlag
    {
        /// <summary>
        /// Default value, meaning no flag was set.
        /// </summary>
        Undefined,
        Aggressive,
        Passive
    }
}
