using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;
using QUAREVIA.Metadata.Domain.Metadata.Instrument.Enums;

namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// One symbol to resolve, with how to resolve it. Compared by value.
    /// </summary>
    public sealed class ResolutionRequestItem : IEquatable<ResolutionRequestItem>
    {
        /// <summary>
        /// Creates the item.
        /// </summary>
        public ResolutionRequestItem(string proposedSymbol, SymbolType symbolType, InstrumentResolutionMode instrumentResolutionMode,
            double underlyingPrice, SubscriptionLevel subscriptionLevel, byte dialectCode, bool resolveDeadInstrument,
            string preferredCountries, string preferredTypes)
        {
            ProposedSymbol = proposedSymbol;
            SymbolType = symbolType;
            InstrumentResolutionMode = instrumentResolutionMode;
            UnderlyingPrice = underlyingPrice;
            SubscriptionLevel = subscriptionLevel;
            DialectCode = dialectCode;
            ResolveDeadInstrument = resolveDeadInstrument;
            PreferredCountries = preferredCountries;
            PreferredTypes = preferredTypes;
        }

        /// <summary>Gets the symbol to resolve.</summary>
        public string ProposedSymbol { get; private set; }

        /// <summary>Gets the symbology of the symbol.</summary>
        public SymbolType SymbolType { get; private set; }

        /// <summary>Gets how far the resolution goes.</summary>
        public InstrumentResolutionMode InstrumentResolutionMode { get; private set; }

        /// <summary>Gets the underlying price used to pick options by strike.</summary>
        public double UnderlyingPrice { get; private set; }

        /// <summary>Gets what the resolution does to the subscription to updates.</summary>
        public SubscriptionLevel SubscriptionLevel { get; private set; }

        /// <summary>Gets the dialect of the symbol; 0 for the house symbology.</summary>
        public byte DialectCode { get; private set; }

        /// <summary>Gets whether an expired instrument may be returned.</summary>
        public bool ResolveDeadInstrument { get; private set; }

        /// <summary>Gets the countries to prefer when the symbol is ambiguous.</summary>
        public string PreferredCountries { get; private set; }

        /// <summary>Gets the instrument types to prefer when the symbol is ambiguous.</summary>
        public string PreferredTypes { get; private set; }

        /// <inheritdoc/>
        public bool Equals(ResolutionRequestItem other)
        {
            return other != null
                && ProposedSymbol == other.ProposedSymbol
                && SymbolType == other.SymbolType
                && UnderlyingPrice.Equals(other.UnderlyingPrice)
                && InstrumentResolutionMode == other.InstrumentResolutionMode
                && SubscriptionLevel == other.SubscriptionLevel
                && DialectCode == other.DialectCode
                && ResolveDeadInstrument == other.ResolveDeadInstrument
                && PreferredCountries == other.PreferredCountries
                && PreferredTypes == other.PreferredTypes;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return Equals(obj as ResolutionRequestItem);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            int hash = HashCodeUtility.hash(HashCodeUtility.SEED, ProposedSymbol);
            hash = HashCodeUtility.hash(hash, SymbolType);
            hash = HashCodeUtility.hash(hash, SubscriptionLevel);
            return HashCodeUtility.hash(hash, DialectCode);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return string.Format("{0} ({1}, dialect {2}, {3})", ProposedSymbol, SymbolType, DialectCode, SubscriptionLevel);
        }

        internal void Write(IBitWriter archive)
        {
            archive.WriteNullableString(ProposedSymbol);
            archive.WriteByte((byte)SymbolType);
            archive.WriteByte((byte)InstrumentResolutionMode);
            archive.WriteDouble(UnderlyingPrice);
            archive.WriteByte((byte)SubscriptionLevel);
            archive.WriteByte(DialectCode);
            archive.WriteBool(ResolveDeadInstrument);
            archive.WriteNullableString(PreferredCountries);
            archive.WriteNullableString(PreferredTypes);
        }

        internal static ResolutionRequestItem Read(IBitReader archive)
        {
            string proposedSymbol = archive.ReadNullableString();
            var symbolType = (SymbolType)archive.ReadByte();
            var mode = (InstrumentResolutionMode)archive.ReadByte();
            double underlyingPrice = archive.ReadDouble();
            var subscriptionLevel = (SubscriptionLevel)archive.ReadByte();
            byte dialectCode = archive.ReadByte();
            bool resolveDeadInstrument = archive.ReadBool();
            string preferredCountries = archive.ReadNullableString();
            return new ResolutionRequestItem(proposedSymbol, symbolType, mode, underlyingPrice, subscriptionLevel,
                dialectCode, resolveDeadInstrument, preferredCountries, archive.ReadNullableString());
        }
    }
}
