using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.SymbolSearch
{
    /// <summary>
    /// A filter the symbol search server applies on request.
    /// </summary>
    public sealed class FilterMetadata
    {
        /// <summary>
        /// Creates the filter.
        /// </summary>
        public FilterMetadata(int filterId, string name)
        {
            FilterId = filterId;
            Name = name;
        }

        /// <summary>Gets the filter id.</summary>
        public int FilterId { get; private set; }

        /// <summary>Gets the name.</summary>
        public string Name { get; private set; }

        internal void Write(IBitWriter archive)
        {
            archive.WriteInt32(FilterId);
            archive.WriteNullableString(Name);
        }

        internal static FilterMetadata Read(IBitReader archive)
        {
            int filterId = archive.ReadInt32();
            return new FilterMetadata(filterId, archive.ReadNullableString());
        }
    }
}
