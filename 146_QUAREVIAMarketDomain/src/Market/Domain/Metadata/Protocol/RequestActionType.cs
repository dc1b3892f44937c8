namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// What a metadata request asks for.
    /// </summary>
    public enum RequestActionType : byte
    {
        /// <summary>The current data, once.</summary>
        Resolve = 0,
        /// <summary>The current data, then every update.</summary>
        Subscribe,
        /// <summary>No more updates.</summary>
        Unsubscribe,
    }
}
