namespace QUAREVIA.Market.Domain.Metadata.Protocol.Enums
{
    /// <summary>
    /// What the resolution of a symbol does to the subscription to its metadata updates.
    /// </summary>
    public enum SubscriptionLevel
    {
        /// <summary>Resolve only.</summary>
        None = 0,
        /// <summary>Resolve and subscribe to every update of the instrument.</summary>
        MarketByOrder,
        /// <summary>End the subscription.</summary>
        Unsubscribe,
    }
}
