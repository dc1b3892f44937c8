namespace QUAREVIA.Market.Domain.Metadata.Protocol.Enums
{
    /// <summary>
    /// Outcome of the subscription (or unsubscription) that came with the resolution of a symbol.
    /// </summary>
    public enum SubscriptionErrorLevel
    {
        /// <summary>The subscription request succeeded.</summary>
        None = 0,
    }
}
