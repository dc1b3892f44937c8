using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// The instruments of a symbol prefix, in answer to an instrument list request.
    /// </summary>
    public sealed class InstrumentListResponse : MetadataMessage
    {
        /// <summary>
        /// Creates an empty response, to be read from an archive.
        /// </summary>
        public InstrumentListResponse()
        {
        }

        /// <summary>
        /// Creates the response.
        /// </summary>
        public InstrumentListResponse(int symbolPrefixKey, IEnumerable<int> instrumentList, MetadataContainer metadata,
            MetadataRequestProcessingResult processingResult)
        {
            SymbolPrefixKey = symbolPrefixKey;
            InstrumentList = instrumentList == null ? null : instrumentList.ToList();
            Metadata = metadata;
            ProcessingResult = processingResult;
        }

        /// <summary>Gets the key of the symbol prefix.</summary>
        public int SymbolPrefixKey { get; private set; }

        /// <summary>Gets the ids of the instruments; null when the request failed.</summary>
        public IList<int> InstrumentList { get; private set; }

        /// <summary>Gets the metadata of the instruments.</summary>
        public MetadataContainer Metadata { get; private set; }

        /// <summary>Gets how the request was processed.</summary>
        public MetadataRequestProcessingResult ProcessingResult { get; private set; }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteInt32(SymbolPrefixKey);
            archive.WriteBool(InstrumentList != null);
            if (InstrumentList != null)
            {
                archive.WriteIntList(InstrumentList);
            }
            archive.WriteMetadataContainer(Metadata, version);
            MetadataRequestProcessingResult.Write(archive, ProcessingResult);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            SymbolPrefixKey = archive.ReadInt32();
            InstrumentList = archive.ReadBool() ? archive.ReadIntList() : null;
            Metadata = archive.ReadMetadataContainer(version);
            ProcessingResult = MetadataRequestProcessingResult.Read(archive);
        }
    }
}
