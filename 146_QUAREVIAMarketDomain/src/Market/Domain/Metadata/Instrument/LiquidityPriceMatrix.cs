using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.Instrument
{
    /// <summary>
    /// A step of a liquidity band: from this boundary price on, prices move by this tick size.
    /// </summary>
    public sealed class LiquidityPriceMatrix
    {
        private readonly decimal _boundaryPrice;
        private readonly decimal _tickSize;

        /// <summary>
        /// Creates the step.
        /// </summary>
        public LiquidityPriceMatrix(decimal boundaryPrice, decimal tickSize)
        {
            _boundaryPrice = boundaryPrice;
            _tickSize = tickSize;
        }

        /// <summary>Gets the price the step starts at.</summary>
        public decimal BoundaryPrice
        {
            get { return _boundaryPrice; }
        }

        /// <summary>Gets the tick size of the step.</summary>
        public decimal TickSize
        {
            get { return _tickSize; }
        }

        internal void Write(IBitWriter archive)
        {
            archive.WriteDecimal(_boundaryPrice);
            archive.WriteDecimal(_tickSize);
        }

        internal static LiquidityPriceMatrix Read(IBitReader archive)
        {
            decimal boundaryPrice = archive.ReadDecimal();
            return new LiquidityPriceMatrix(boundaryPrice, archive.ReadDecimal());
        }
    }
}
