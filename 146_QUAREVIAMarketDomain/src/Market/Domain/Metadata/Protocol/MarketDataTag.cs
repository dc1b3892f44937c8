namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// The market data tag: a document the client attaches to the market data it shows.
    /// </summary>
    public sealed class MarketDataTag
    {
        /// <summary>
        /// Creates the tag.
        /// </summary>
        public MarketDataTag(string content)
        {
            Content = content;
        }

        /// <summary>Gets the content.</summary>
        public string Content { get; private set; }
    }
}
