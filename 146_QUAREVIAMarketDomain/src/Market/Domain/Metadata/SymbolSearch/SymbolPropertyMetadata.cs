using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;

namespace QUAREVIA.Market.Domain.Metadata.SymbolSearch
{
    /// <summary>
    /// A field of the symbols a symbol search returns, and how its column is shown.
    /// </summary>
    public sealed class SymbolPropertyMetadata
    {
        /// <summary>
        /// Creates the field description.
        /// </summary>
        public SymbolPropertyMetadata(string fieldName, FieldType fieldType, string caption, int defaultColumnWidth,
            bool isVisible, bool isSearchTermHighlighted)
        {
            FieldName = fieldName;
            FieldType = fieldType;
            Caption = caption;
            DefaultColumnWidth = defaultColumnWidth;
            IsVisible = isVisible;
            IsSearchTermHighlighted = isSearchTermHighlighted;
        }

        /// <summary>Gets the field name.</summary>
        public string FieldName { get; private set; }

        /// <summary>Gets the type of the field's values.</summary>
        public FieldType FieldType { get; private set; }

        /// <summary>Gets the column caption.</summary>
        public string Caption { get; private set; }

        /// <summary>Gets the default column width.</summary>
        public int DefaultColumnWidth { get; private set; }

        /// <summary>Gets whether the column is shown.</summary>
        public bool IsVisible { get; private set; }

        /// <summary>Gets whether the search term is highlighted in the column.</summary>
        public bool IsSearchTermHighlighted { get; private set; }

        internal void Write(IBitWriter archive)
        {
            archive.WriteNullableString(FieldName);
            archive.WriteByte((byte)FieldType);
            archive.WriteNullableString(Caption);
            archive.WriteInt32(DefaultColumnWidth);
            archive.WriteBool(IsVisible);
            archive.WriteBool(IsSearchTermHighlighted);
        }

        internal static SymbolPropertyMetadata Read(IBitReader archive)
        {
            string fieldName = archive.ReadNullableString();
            var fieldType = (FieldType)archive.ReadByte();
            string caption = archive.ReadNullableString();
            int width = archive.ReadInt32();
            bool isVisible = archive.ReadBool();
            return new SymbolPropertyMetadata(fieldName, fieldType, caption, width, isVisible, archive.ReadBool());
        }
    }
}
