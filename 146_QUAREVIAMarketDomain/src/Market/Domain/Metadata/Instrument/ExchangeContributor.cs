using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Instrument
{
    /// <summary>
    /// The id a contributor has at an exchange.
    /// </summary>
    public sealed class ExchangeContributor
    {
        private readonly int _exchangeId;
        private readonly int _internalId;

        /// <summary>
        /// Creates the pair.
        /// </summary>
        public ExchangeContributor(int exchangeId, int internalId)
        {
            _exchangeId = exchangeId;
            _internalId = internalId;
        }

        /// <summary>Gets the exchange id.</summary>
        public int ExchangeId
        {
            get { return _exchangeId; }
        }

        /// <summary>Gets the contributor's id at the exchange.</summary>
        public int InternalId
        {
            get { return _internalId; }
        }

        internal void Write(IBitWriter archive)
        {
            archive.WriteInt32(_exchangeId);
            archive.WriteInt32(_internalId);
        }

        internal static ExchangeContributor Read(IBitReader archive)
        {
            int exchangeId = archive.ReadInt32();
            return new ExchangeContributor(exchangeId, archive.ReadInt32());
        }
    }
}
