/*
 * Carries symbol search results as a table: field descriptors, rows of untyped values with one
 * value per descriptor, and category ids. WriteFields writes status, error text, descriptors, rows
 * and categories in that order, and ReadFields reads them back in the same order. Rows are decoded
 * with the descriptors read just before them. Each cell goes through writeValue as a presence flag
 * followed by a value whose encoding depends on its field's FieldType, and readValue mirrors it
 * exactly.
 */
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;
using QUAREVIA.Market.Domain.Metadata.SymbolSearch;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// The symbols a symbol search found: one row per symbol, one value per field described by
    /// <see cref="Metadata"/>, and the categories that hold results.
    /// </summary>
    public sealed class SymbolSearchResponse : MetadataMessage
    {
        /// <summary>
        /// Creates an empty response, to be read from an archive.
        /// </summary>
        public SymbolSearchResponse()
        {
        }

        /// <summary>
        /// Creates the response.
        /// </summary>
        public SymbolSearchResponse(SymbolSearchStatus status, string errorMessage, IEnumerable<SymbolPropertyMetadata> metadata,
            IEnumerable<object[]> symbols, IEnumerable<int> categories)
        {
            Status = status;
            ErrorMessage = errorMessage;
            // Each sequence is copied to a list once here; a null metadata, symbols or categories
            // argument makes ToList throw.
            Metadata = metadata.ToList();
            Symbols = symbols.ToList();
            Categories = categories.ToList();
        }

        /// <summary>Gets the outcome of the search.</summary>
        public SymbolSearchStatus Status { get; private set; }

        /// <summary>Gets the error message of a failed search.</summary>
        public string ErrorMessage { get; private set; }

        /// <summary>Gets the fields of the rows.</summary>
        public IList<SymbolPropertyMetadata> Metadata { get; private set; }

        /// <summary>Gets the rows: one value (or null) per field.</summary>
        public IList<object[]> Symbols { get; private set; }

        /// <summary>Gets the ids of the categories that hold results.</summary>
        public ICollection<int> Categories { get; private set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Symbols is still null on a response built by the parameterless constructor and not
            // yet read, so this reports 0 symbols.
            return string.Format("SymbolSearchResponse({0}, {1} symbols)", Status, Symbols == null ? 0 : Symbols.Count);
        }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteByte((byte)Status);
            archive.WriteNullableString(ErrorMessage);
            archive.WriteListOfT((writer, item) => item.Write(writer), Metadata);
            archive.WriteListOfT((writer, row) =>
            {
                // Row length is not written, and the reader takes it from Metadata.Count, so a row
                // with 2 values for 3 fields would shift the decoding of everything after it.
                QUAREVIAUtils.Verify(row.Length == Metadata.Count, "Symbol row has {0} values for {1} fields.", row.Length, Metadata.Count);
                for (int i = 0; i < row.Length; i++)
                {
                    // The i-th value is encoded with the i-th descriptor's type, so the values of
                    // a row must follow the order of Metadata.
                    writeValue(writer, Metadata[i].FieldType, row[i]);
                }
            }, Symbols);
            archive.WriteIntList(Categories);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            Status = (SymbolSearchStatus)archive.ReadByte();
            ErrorMessage = archive.ReadNullableString();
            Metadata = archive.ReadListOfT(SymbolPropertyMetadata.Read);
            // Each row becomes an array of Metadata.Count values, one readValue call per
            // descriptor in order.
            Symbols = archive.ReadListOfT(reader => Metadata.Select(field => readValue(reader, field.FieldType)).ToArray());
            Categories = archive.ReadIntList();
        }

        private static void writeValue(IBitWriter archive, FieldType fieldType, object value)
        {
            // The flag comes before every value, so any cell of any field type may be null, and a
            // null costs only this one bool.
            archive.WriteBool(value != null);
            if (value == null)
            {
                return;
            }

            switch (fieldType)
            {
                case FieldType.Integer:
                    // These casts unbox, so the boxed value must be exactly the mapped type; a
                    // boxed int in a Long field throws InvalidCastException.
                    archive.WriteInt32((int)value);
                    break;
                case FieldType.Long:
                    archive.WriteInt64((long)value);
                    break;
                case FieldType.Byte:
                    archive.WriteByte((byte)value);
                    break;
                case FieldType.Decimal:
                    // Decimal fields travel as double, so the cell must hold a boxed double, and
                    // readValue returns a double too.
                    archive.WriteDouble((double)value);
                    break;
                case FieldType.Boolean:
                    archive.WriteBool((bool)value);
                    break;
                case FieldType.DateTime:
                    archive.WriteDateTime((System.DateTime)value);
                    break;
                default:
                    // All other field types are sent as text, so they always read back as strings
                    // whatever type was written.
                    archive.WriteString(value.ToString());
                    break;
            }
        }

        private static object readValue(IBitReader archive, FieldType fieldType)
        {
            // Mirrors writeValue: no value follows a false flag.
            if (!archive.ReadBool())
            {
                return null;
            }

            switch (fieldType)
            {
                case FieldType.Integer:
                    return archive.ReadInt32();
                case FieldType.Long:
                    return archive.ReadInt64();
                case FieldType.Byte:
                    return archive.ReadByte();
                case FieldType.Decimal:
                    return archive.ReadDouble();
                case FieldType.Boolean:
                    return archive.ReadBool();
                case FieldType.DateTime:
                    return archive.ReadDateTime();
                default:
                    return archive.ReadString();
            }
        }
    }
}
