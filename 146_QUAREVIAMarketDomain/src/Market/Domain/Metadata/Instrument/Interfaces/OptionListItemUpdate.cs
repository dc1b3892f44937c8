namespace QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces
{
    /// <summary>
    /// A change of an option series list: a series added, changed or removed.
    /// </summary>
    public sealed class OptionListItemUpdate
    {
        /// <summary>
        /// Creates the change.
        /// </summary>
        public OptionListItemUpdate(int listId, int updatedItemId, ListItemUpdateType listItemUpdateType)
        {
            ListId = listId;
            UpdatedItemId = updatedItemId;
            ListItemUpdateType = listItemUpdateType;
        }

        /// <summary>Gets the id of the list (the underlying id).</summary>
        public int ListId { get; private set; }

        /// <summary>Gets the id of the option series.</summary>
        public int UpdatedItemId { get; private set; }

        /// <summary>Gets what happened to the series.</summary>
        public ListItemUpdateType ListItemUpdateType { get; private set; }
    }
}
