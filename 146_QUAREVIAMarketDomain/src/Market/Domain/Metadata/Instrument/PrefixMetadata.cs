using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data.Metadata.Streaming;

namespace QUAREVIA.Market.Domain.Metadata.Instrument
{
    /// <summary>
    /// Metadata of a symbol prefix: the root that the symbols of a commodity's instruments share.
    /// </summary>
    public class PrefixMetadata : ISerializable
    {
        private List<ContributorParameter> _contributorParameters = new List<ContributorParameter>();

        /// <summary>
        /// Creates empty metadata.
        /// </summary>
        public PrefixMetadata()
        {
        }

        /// <summary>
        /// Creates the metadata from an archive written by <see cref="Serialize"/>.
        /// </summary>
        public PrefixMetadata(byte version, IBitReader reader)
        {
            Deserialize(version, reader);
        }

        /// <summary>Gets or sets the key of the prefix.</summary>
        public int SymbolPrefixKey { get; set; }

        /// <summary>Gets or sets the prefix, e.g. "EP".</summary>
        public string SymbolPrefix { get; set; }

        /// <summary>Gets or sets the description.</summary>
        public string Description { get; set; }

        /// <summary>Gets or sets the country code.</summary>
        public string QUAREVIACountryCode { get; set; }

        /// <summary>Gets the contributor parameters of the prefix's instruments.</summary>
        public IList<ContributorParameter> ContributorParameters
        {
            get { return _contributorParameters; }
        }

        /// <inheritdoc/>
        public IBitWriter Serialize(byte version)
        {
            var archive = new BitWriter();
            archive.WriteInt32(SymbolPrefixKey);
            archive.WriteNullableString(SymbolPrefix);
            archive.WriteNullableString(Description);
            archive.WriteNullableString(QUAREVIACountryCode);
            archive.WriteListOfT((writer, item) => item.Write(writer), _contributorParameters);
            return archive;
        }

        /// <inheritdoc/>
        public void Deserialize(byte version, IBitReader reader)
        {
            SymbolPrefixKey = reader.ReadInt32();
            SymbolPrefix = reader.ReadNullableString();
            Description = reader.ReadNullableString();
            QUAREVIACountryCode = reader.ReadNullableString();
            _contributorParameters = reader.ReadListOfT(ContributorParameter.Read);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return SymbolPrefix;
        }
    }
}
