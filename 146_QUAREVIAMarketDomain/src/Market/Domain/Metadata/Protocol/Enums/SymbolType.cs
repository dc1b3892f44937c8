namespace QUAREVIA.Market.Domain.Metadata.Protocol.Enums
{
    /// <summary>
    /// The symbology a proposed symbol is written in.
    /// </summary>
    public enum SymbolType : byte
    {
        /// <summary>A data distribution symbol (house symbology or a dialect).</summary>
        DataDistribution = 0,
        /// <summary>A legacy (gateway) symbol.</summary>
        Legacy,
    }
}
