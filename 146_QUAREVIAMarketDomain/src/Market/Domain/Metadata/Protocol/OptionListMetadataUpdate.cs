using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// Changes of subscribed option series lists, with the metadata of the changed series.
    /// </summary>
    public sealed class OptionListMetadataUpdate : MetadataMessage
    {
        /// <summary>
        /// Creates an empty update, to be read from an archive.
        /// </summary>
        public OptionListMetadataUpdate()
        {
            UpdatedItems = new List<OptionListItemUpdate>();
        }

        /// <summary>
        /// Creates the update.
        /// </summary>
        public OptionListMetadataUpdate(OptionSeriesListType optionSeriesListType, IEnumerable<OptionListItemUpdate> updatedItems,
            MetadataContainer metadata)
        {
            OptionSeriesListType = optionSeriesListType;
            UpdatedItems = updatedItems.ToList();
            Metadata = metadata;
        }

        /// <summary>Gets which option series lists changed.</summary>
        public OptionSeriesListType OptionSeriesListType { get; private set; }

        /// <summary>Gets the changes.</summary>
        public IList<OptionListItemUpdate> UpdatedItems { get; private set; }

        /// <summary>Gets the metadata of the changed series.</summary>
        public MetadataContainer Metadata { get; private set; }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteByte((byte)OptionSeriesListType);
            archive.WriteListOfT((writer, item) =>
            {
                writer.WriteInt32(item.ListId);
                writer.WriteInt32(item.UpdatedItemId);
                writer.WriteByte((byte)item.ListItemUpdateType);
            }, UpdatedItems);
            archive.WriteMetadataContainer(Metadata, version);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            OptionSeriesListType = (OptionSeriesListType)archive.ReadByte();
            UpdatedItems = archive.ReadListOfT(reader =>
            {
                int listId = reader.ReadInt32();
                int updatedItemId = reader.ReadInt32();
                return new OptionListItemUpdate(listId, updatedItemId, (ListItemUpdateType)reader.ReadByte());
            });
            Metadata = archive.ReadMetadataContainer(version);
        }
    }
}
