using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// Asks the metadata server to resolve a batch of symbols, returning the metadata kinds of
    /// <see cref="ReturnMetadata"/> with them. Two requests are equal when they ask for the same
    /// metadata and the same items in the same order.
    /// </summary>
    public sealed class BatchInstrumentResolutionRequest : MetadataMessage
    {
        private bool _requestFlag;

        /// <summary>
        /// Creates an empty request, to be read from an archive.
        /// </summary>
        public BatchInstrumentResolutionRequest()
        {
            ResolutionItems = new List<ResolutionRequestItem>();
        }

        /// <summary>
        /// Creates a request that returns no more metadata than the resolution itself.
        /// </summary>
        public BatchInstrumentResolutionRequest(IList<ResolutionRequestItem> resolutionItems, bool requestFlag)
            : this(resolutionItems, ReturnMetadataFor.None, requestFlag)
        {
        }

        /// <summary>
        /// Creates a request returning the metadata kinds of <paramref name="returnMetadata"/>.
        /// </summary>
        public BatchInstrumentResolutionRequest(IList<ResolutionRequestItem> resolutionItems, ReturnMetadataFor returnMetadata)
            : this(resolutionItems, returnMetadata, false)
        {
        }

        /// <summary>
        /// Creates the request; <paramref name="requestFlag"/> is a protocol option passed on to
        /// the server as it is.
        /// </summary>
        public BatchInstrumentResolutionRequest(IList<ResolutionRequestItem> resolutionItems, ReturnMetadataFor returnMetadata, bool requestFlag)
        {
            ResolutionItems = QUAREVIAUtils.EnsureArgumentNotNull(resolutionItems, "resolutionItems");
            ReturnMetadata = returnMetadata;
            _requestFlag = requestFlag;
        }

        /// <summary>Gets the items to resolve; items can be added until the request is sent.</summary>
        public IList<ResolutionRequestItem> ResolutionItems { get; private set; }

        /// <summary>Gets the metadata kinds to return.</summary>
        public ReturnMetadataFor ReturnMetadata { get; private set; }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            var other = obj as BatchInstrumentResolutionRequest;
            return other != null
                && ReturnMetadata == other.ReturnMetadata
                && _requestFlag == other._requestFlag
                && ResolutionItems.SequenceEqual(other.ResolutionItems);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            int hash = HashCodeUtility.hash(HashCodeUtility.SEED, ReturnMetadata);
            foreach (ResolutionRequestItem item in ResolutionItems)
            {
                hash = HashCodeUtility.hash(hash, item);
            }
            return hash;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("BatchInstrumentResolutionRequest({0} items: {1}; return {2})", ResolutionItems.Count,
                string.Join(", ", ResolutionItems.Select(item => item.ProposedSymbol).ToArray()), ReturnMetadata);
        }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteListOfT((writer, item) => item.Write(writer), ResolutionItems);
            archive.WriteInt32((int)ReturnMetadata);
            archive.WriteBool(_requestFlag);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            ResolutionItems = archive.ReadListOfT(ResolutionRequestItem.Read);
            ReturnMetadata = (ReturnMetadataFor)archive.ReadInt32();
            _requestFlag = archive.ReadBool();
        }
    }
}
