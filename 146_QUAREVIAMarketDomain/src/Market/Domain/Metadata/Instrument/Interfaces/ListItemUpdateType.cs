namespace QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces
{
    /// <summary>
    /// What happened to an item of a subscribed list.
    /// </summary>
    public enum ListItemUpdateType : byte
    {
        /// <summary>The item was added or changed.</summary>
        AddOrUpdate = 0,
        /// <summary>The item was removed.</summary>
        Remove,
    }
}
