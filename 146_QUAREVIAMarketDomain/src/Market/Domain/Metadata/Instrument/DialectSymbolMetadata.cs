using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Instrument
{
    /// <summary>
    /// The symbol of an instrument in a dialect (a symbology other than the house one).
    /// </summary>
    public sealed class DialectSymbolMetadata
    {
        private readonly byte _dialectCode;
        private readonly string _displayName;
        private readonly string _dialectSymbolRoot;

        /// <summary>
        /// Creates the metadata.
        /// </summary>
        public DialectSymbolMetadata(byte dialectCode, string displayName, string dialectSymbolRoot)
        {
            _dialectCode = dialectCode;
            _displayName = displayName;
            _dialectSymbolRoot = dialectSymbolRoot;
        }

        /// <summary>Gets the dialect code.</summary>
        public byte DialectCode
        {
            get { return _dialectCode; }
        }

        /// <summary>Gets the symbol in the dialect.</summary>
        public string DisplayName
        {
            get { return _displayName; }
        }

        /// <summary>Gets the root of the symbol in the dialect.</summary>
        public string DialectSymbolRoot
        {
            get { return _dialectSymbolRoot; }
        }

        internal void Write(IBitWriter archive)
        {
            archive.WriteByte(_dialectCode);
            archive.WriteNullableString(_displayName);
            archive.WriteNullableString(_dialectSymbolRoot);
        }

        internal static DialectSymbolMetadata Read(IBitReader archive)
        {
            byte dialectCode = archive.ReadByte();
            string displayName = archive.ReadNullableString();
            return new DialectSymbolMetadata(dialectCode, displayName, archive.ReadNullableString());
        }
    }
}
