using System;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// Asks the symbol search server for its search conditions: the filters, and the categories
    /// unless they have not changed since <see cref="CategoriesModificationUtcTimestamp"/>.
    /// </summary>
    public sealed class SearchConditionsRequest : MetadataMessage
    {
        /// <summary>
        /// Creates an empty request, to be read from an archive.
        /// </summary>
        public SearchConditionsRequest()
        {
        }

        /// <summary>
        /// Creates the request.
        /// </summary>
        public SearchConditionsRequest(DateTime categoriesModificationUtcTimestamp)
        {
            CategoriesModificationUtcTimestamp = categoriesModificationUtcTimestamp;
        }

        /// <summary>Gets when the client's categories were last modified (UTC).</summary>
        public DateTime CategoriesModificationUtcTimestamp { get; private set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return "SearchConditionsRequest(" + CategoriesModificationUtcTimestamp.ToString("o") + ")";
        }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteDateTime(CategoriesModificationUtcTimestamp);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            CategoriesModificationUtcTimestamp = archive.ReadDateTime();
        }
    }
}
