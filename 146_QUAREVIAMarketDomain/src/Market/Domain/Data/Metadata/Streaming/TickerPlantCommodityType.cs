namespace QUAREVIA.Market.Domain.Data.Metadata.Streaming
{
    /// <summary>
    /// Kind of a commodity as the ticker plant streams it.
    /// </summary>
    public enum TickerPlantCommodityType : byte
    {
        /// <summary>Outright futures or other instruments.</summary>
        Normal = 0,
        /// <summary>Synthetic (strategy) instruments.</summary>
        Synthetic,
        /// <summary>Options.</summary>
        Options,
    }
}
