using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.SymbolSearch;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// The search conditions of the symbol search server: the filters, the search string rules
    /// and, unless the client's are up to date, the categories. Clients keep it in their
    /// category cache, so it reads back from its own archive.
    /// </summary>
    public sealed class SearchConditionsResponse : MetadataMessage
    {
        /// <summary>
        /// Creates an empty response, to be read from an archive.
        /// </summary>
        public SearchConditionsResponse()
        {
            Filters = new List<FilterMetadata>();
        }

        /// <summary>
        /// Creates the response from an archive written by <see cref="MetadataMessage.Serialize"/>.
        /// </summary>
        public SearchConditionsResponse(byte version, IBitReader reader)
        {
            Deserialize(version, reader);
        }

        /// <summary>
        /// Creates the response; <paramref name="categories"/> is null when the client's
        /// categories are up to date.
        /// </summary>
        public SearchConditionsResponse(DateTime categoriesModificationTime, IEnumerable<CategoryMetadata> categories,
            IEnumerable<FilterMetadata> filters, byte minSearchStringLength, string searchableSpecialChars)
        {
            CategoriesModificationTime = categoriesModificationTime;
            Categories = categories == null ? null : categories.ToList();
            Filters = filters.ToList();
            MinSearchStringLength = minSearchStringLength;
            SearchableSpecialChars = searchableSpecialChars;
        }

        /// <summary>Gets when the categories were last modified (UTC).</summary>
        public DateTime CategoriesModificationTime { get; private set; }

        /// <summary>Gets whether the client's categories are up to date; no categories come then.</summary>
        public bool CategoriesAreUpToDate
        {
            get { return Categories == null; }
        }

        /// <summary>Gets the categories; null when the client's are up to date.</summary>
        public IList<CategoryMetadata> Categories { get; private set; }

        /// <summary>Gets the filters the server offers.</summary>
        public IList<FilterMetadata> Filters { get; private set; }

        /// <summary>Gets the shortest search string the server accepts.</summary>
        public byte MinSearchStringLength { get; private set; }

        /// <summary>Gets the special characters a search string may contain.</summary>
        public string SearchableSpecialChars { get; private set; }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteDateTime(CategoriesModificationTime);
            archive.WriteBool(Categories != null);
            if (Categories != null)
            {
                archive.WriteListOfT((writer, item) => item.Write(writer), Categories);
            }
            archive.WriteListOfT((writer, item) => item.Write(writer), Filters);
            archive.WriteByte(MinSearchStringLength);
            archive.WriteNullableString(SearchableSpecialChars);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            CategoriesModificationTime = archive.ReadDateTime();
            Categories = archive.ReadBool() ? archive.ReadListOfT(CategoryMetadata.Read) : null;
            Filters = archive.ReadListOfT(FilterMetadata.Read);
            MinSearchStringLength = archive.ReadByte();
            SearchableSpecialChars = archive.ReadNullableString();
        }
    }
}
