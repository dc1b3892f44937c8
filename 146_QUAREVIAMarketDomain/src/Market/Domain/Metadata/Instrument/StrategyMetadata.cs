using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Instrument
{
    /// <summary>
    /// A leg of a strategy: the leg instrument, its position among the legs and its ratio.
    /// </summary>
    public sealed class StrategyMetadata
    {
        private readonly int _legInstrumentId;
        private readonly int _legOrder;
        private readonly decimal _legWeight;

        /// <summary>
        /// Creates the leg.
        /// </summary>
        public StrategyMetadata(int legInstrumentId, int legOrder, decimal legWeight)
        {
            _legInstrumentId = legInstrumentId;
            _legOrder = legOrder;
            _legWeight = legWeight;
        }

        /// <summary>Gets the id of the leg instrument.</summary>
        public int LegInstrumentId
        {
            get { return _legInstrumentId; }
        }

        /// <summary>Gets the position of the leg among the legs.</summary>
        public int LegOrder
        {
            get { return _legOrder; }
        }

        /// <summary>Gets the trade ratio of the leg (negative for a sold leg).</summary>
        public decimal LegWeight
        {
            get { return _legWeight; }
        }

        internal void Write(IBitWriter archive)
        {
            archive.WriteInt32(_legInstrumentId);
            archive.WriteInt32(_legOrder);
            archive.WriteDecimal(_legWeight);
        }

        internal static StrategyMetadata Read(IBitReader archive)
        {
            int legInstrumentId = archive.ReadInt32();
            int legOrder = archive.ReadInt32();
            return new StrategyMetadata(legInstrumentId, legOrder, archive.ReadDecimal());
        }
    }
}
