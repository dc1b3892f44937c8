using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// The outcome of the resolution of one requested symbol.
    /// </summary>
    public sealed class ResolutionResponseItem
    {
        /// <summary>
        /// Creates the item.
        /// </summary>
        public ResolutionResponseItem(ResolutionRequestItem requestItem, InstrumentResolutionErrorLevel resolutionErrorLevel,
            SubscriptionErrorLevel subscriptionErrorLevel, int instrumentId, byte dialectCode, ResolutionResponseFlags responseFlags)
        {
            RequestItem = requestItem;
            ResolutionErrorLevel = resolutionErrorLevel;
            SubscriptionErrorLevel = subscriptionErrorLevel;
            InstrumentId = instrumentId;
            DialectCode = dialectCode;
            ResponseFlags = responseFlags;
        }

        /// <summary>Gets the requested item.</summary>
        public ResolutionRequestItem RequestItem { get; private set; }

        /// <summary>Gets the outcome of the resolution.</summary>
        public InstrumentResolutionErrorLevel ResolutionErrorLevel { get; private set; }

        /// <summary>Gets the outcome of the subscription.</summary>
        public SubscriptionErrorLevel SubscriptionErrorLevel { get; private set; }

        /// <summary>Gets the id of the instrument the symbol resolved to.</summary>
        public int InstrumentId { get; private set; }

        /// <summary>Gets the dialect the symbol was resolved in (differs from the requested one after a fallback).</summary>
        public byte DialectCode { get; private set; }

        /// <summary>Gets remarks on the resolution.</summary>
        public ResolutionResponseFlags ResponseFlags { get; private set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("{0} -> instrument {1} ({2}, {3}, dialect {4}, {5})", RequestItem, InstrumentId,
                ResolutionErrorLevel, SubscriptionErrorLevel, DialectCode, ResponseFlags);
        }

        internal void Write(IBitWriter archive)
        {
            RequestItem.Write(archive);
            archive.WriteByte((byte)ResolutionErrorLevel);
            archive.WriteByte((byte)SubscriptionErrorLevel);
            archive.WriteInt32(InstrumentId);
            archive.WriteByte(DialectCode);
            archive.WriteInt32((int)ResponseFlags);
        }

        internal static ResolutionResponseItem Read(IBitReader archive)
        {
            ResolutionRequestItem requestItem = ResolutionRequestItem.Read(archive);
            var resolutionErrorLevel = (InstrumentResolutionErrorLevel)archive.ReadByte();
            var subscriptionErrorLevel = (SubscriptionErrorLevel)archive.ReadByte();
            int instrumentId = archive.ReadInt32();
            byte dialectCode = archive.ReadByte();
            return new ResolutionResponseItem(requestItem, resolutionErrorLevel, subscriptionErrorLevel, instrumentId,
                dialectCode, (ResolutionResponseFlags)archive.ReadInt32());
        }
    }
}
