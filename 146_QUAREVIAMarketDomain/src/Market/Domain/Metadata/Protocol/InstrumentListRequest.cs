using System;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.Instrument;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// Asks the metadata server for the instruments of a symbol prefix in a country, optionally
    /// subscribing to changes of the list.
    /// </summary>
    public sealed class InstrumentListRequest : MetadataMessage
    {
        private int _protocolSnapshotInfo;
        private bool _retAllowed;
        private ReturnMetadataFor _returnMetadataFor;
        private bool _flipContractAndSpreadNames;

        /// <summary>
        /// Creates an empty request, to be read from an archive.
        /// </summary>
        public InstrumentListRequest()
        {
        }

        /// <summary>
        /// Creates the request.
        /// </summary>
        [Obsolete("Uses the legacy form of the instrument list protocol.")]
        public InstrumentListRequest(string prefix, string countryCode, InstrumentListType instrumentListType,
            RequestActionType actionType, int protocolSnapshotInfo, bool retAllowed, ReturnMetadataFor returnMetadataFor,
            bool flipContractAndSpreadNames)
        {
            Prefix = prefix;
            CountryCode = countryCode;
            InstrumentListType = instrumentListType;
            ActionType = actionType;
            _protocolSnapshotInfo = protocolSnapshotInfo;
            _retAllowed = retAllowed;
            _returnMetadataFor = returnMetadataFor;
            _flipContractAndSpreadNames = flipContractAndSpreadNames;
        }

        /// <summary>Gets the symbol prefix.</summary>
        public string Prefix { get; private set; }

        /// <summary>Gets the country code.</summary>
        public string CountryCode { get; private set; }

        /// <summary>Gets the kinds of instruments to list.</summary>
        public InstrumentListType InstrumentListType { get; private set; }

        /// <summary>Gets what the request asks for.</summary>
        public RequestActionType ActionType { get; private set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("InstrumentListRequest({0}.{1}, {2}, {3})", CountryCode, Prefix, InstrumentListType, ActionType);
        }

        /// <inheritdoc/>
        protected override void WriteFields(IBitWriter archive, byte version)
        {
            archive.WriteNullableString(Prefix);
            archive.WriteNullableString(CountryCode);
            archive.WriteByte((byte)InstrumentListType);
            archive.WriteByte((byte)ActionType);
            archive.WriteInt32(_protocolSnapshotInfo);
            archive.WriteBool(_retAllowed);
            archive.WriteInt32((int)_returnMetadataFor);
            archive.WriteBool(_flipContractAndSpreadNames);
        }

        /// <inheritdoc/>
        protected override void ReadFields(IBitReader archive, byte version)
        {
            Prefix = archive.ReadNullableString();
            CountryCode = archive.ReadNullableString();
            InstrumentListType = (InstrumentListType)archive.ReadByte();
            ActionType = (RequestActionType)archive.ReadByte();
            _protocolSnapshotInfo = archive.ReadInt32();
            _retAllowed = archive.ReadBool();
            _returnMetadataFor = (ReturnMetadataFor)archive.ReadInt32();
            _flipContractAndSpreadNames = archive.ReadBool();
        }
    }
}
