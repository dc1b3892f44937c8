/*
 * Extends a symbol search category with an exchange id and display type, stored after the base
 * category fields. CategoryMetadata.Write writes the exchange kind byte for this type and then
 * calls the overridden WriteFields. CategoryMetadata.Read reads the kind byte and the base fields,
 * then passes the rest of the stream to Read here.
 */
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;

namespace QUAREVIA.Market.Domain.Metadata.SymbolSearch
{
    /// <summary>
    /// A category of the symbol search tree that stands for an exchange.
    /// </summary>
    public class ExchangeCategoryMetadata : CategoryMetadata
    {
        /// <summary>
        /// Creates the category.
        /// </summary>
        public ExchangeCategoryMetadata(int categoryId, int? parentCategoryId, string name, bool isSearchable,
            int exchangeId, ExchangeDisplayType exchangeDisplayType)
            : base(categoryId, parentCategoryId, name, isSearchable)
        {
            ExchangeId = exchangeId;
            ExchangeDisplayType = exchangeDisplayType;
        }

        /// <summary>Gets the exchange id.</summary>
        public int ExchangeId { get; private set; }

        /// <summary>Gets how the exchange is shown.</summary>
        public ExchangeDisplayType ExchangeDisplayType { get; private set; }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive)
        {
            // The base fields come first because Read here picks up where CategoryMetadata.Read
            // stopped, so the two field orders must stay in step.
            base.WriteFields(archive);
            archive.WriteInt32(ExchangeId);
            archive.WriteByte((byte)ExchangeDisplayType);
        }

        internal static ExchangeCategoryMetadata Read(IBitReader archive, int categoryId, int? parentCategoryId, string name, bool isSearchable)
        {
            int exchangeId = archive.ReadInt32();
            // The byte is cast without a range check, so an unknown value comes through as an
            // undefined enum member.
            var displayType = (ExchangeDisplayType)archive.ReadByte();
            return new ExchangeCategoryMetadata(categoryId, parentCategoryId, name, isSearchable, exchangeId, displayType);
        }
    }
}
