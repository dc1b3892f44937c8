using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.PriceComparatorManager
{
    /// <summary>
    /// Allows to compare prices for a symbol.
    /// </summary>
    internal sealed class PriceComparator : IPriceComparator
    {
        #region Fields (2) 

        private readonly ISymbolSupervisor _symbolSupervisor;
        private SymbolSpecification _symbolSpecification;

        #endregion Fields 

        #region Constructors (1) 

        public PriceComparator(
            ISymbolSupervisor symbolSupervisor,
            SymbolId symbolId)
        {
            _symbolSupervisor = symbolSupervisor;

            ReplaceSymbol(symbolId);
        }

        #endregion Constructors 

        #region Methods (5) 
        #region Public Methods (5) 

        /// <summary>
        /// Replaces the symbol.
        /// </summary>
        public void ReplaceSymbol(SymbolId symbolId)
        {
            // The specification is cached and only refreshed when this method is called again.
            _symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);
        }

        /// <summary>
        /// Compares prices on ladder.
        /// </summary>
        public int CompareOnLadder(double price1, double price2)
        {
            // A positive result means price1 ranks above price2 on the ladder. On a reversed scale
            // the sign flips, so a higher price ranks lower.
            var result = DoubleUtility.Compare(price1, price2);
            if (IsReversedLadder())
                return -result;
            return result;
        }

        /// <summary>
        /// Compares prices from columns supporting the split ladder.
        /// </summary>
        public int CompareOnSplitLadder(double price1, double price2, PriceType priceType)
        {
            var result = DoubleUtility.Compare(price1, price2);
            // The natural order is kept only where price grows away from the in-scale limit. For
            // example, Ask on a normal scale keeps it, and Bid on a normal scale flips it.
            if (!IsPriceIncreasedWithDistance(priceType))
                return -result;
            return result;
        }

        /// <summary>
        /// Returns whether the ladder should be reversed for the symbol.
        /// </summary>
        public bool IsReversedLadder()
        {
            return _symbolSpecification.HasReversedScale;
        }

        /// <summary>
        /// Returns whether the price is moving away from the in-scale limit
        /// when price value is increased.
        /// </summary>
        public bool IsPriceIncreasedWithDistance(PriceType priceType)
        {
            // True for Ask on a normal scale and for Bid on a reversed scale. Any other price type
            // always gives false.
            return
                (
                    !_symbolSpecification.HasReversedScale &&
                    priceType == PriceType.Ask
                ) || (
                    _symbolSpecification.HasReversedScale &&
                    priceType == PriceType.Bid
                );
        }

        #endregion Public Methods 
        #endregion Methods 
    }
}
