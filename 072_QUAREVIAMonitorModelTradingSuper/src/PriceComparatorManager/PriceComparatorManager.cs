/*
 * Keeps one PriceComparator per symbol id. AddSymbol creates it, RemoveSymbol drops it, and
 * ReplaceSymbol makes the stored comparator re-read its symbol specification. GetPriceComparator
 * returns the stored comparator, or null. A symbol must be added before it can be replaced or
 * looked up.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.PriceComparatorManager
{
    internal sealed class PriceComparatorManager : IPriceComparatorManager
    {
        #region Fields (2) 

        private readonly ISymbolSupervisor _symbolSupervisor;
        private readonly Dictionary<SymbolId, PriceComparator> _symbolIdToPriceComparator;

        #endregion Fields 

        #region Constructors (1) 

        public PriceComparatorManager(ISymbolSupervisor symbolSupervisor)
        {
            _symbolSupervisor = symbolSupervisor.EnsureArgumentNotNull("symbolSupervisor");

            _symbolIdToPriceComparator = new Dictionary<SymbolId, PriceComparator>();
        }

        #endregion Constructors

        #region Methods (4) 
        #region Public Methods (4) 

        public void AddSymbol(SymbolId symbolId)
        {
            ExceptionUtils.VerifyNotNull(symbolId, "SymbolId is null.");

            var priceComparator = new PriceComparator(
                _symbolSupervisor,
                symbolId);
            // Dictionary.Add throws if the id is already present, so a symbol cannot be added
            // twice; refresh it with ReplaceSymbol instead.
            _symbolIdToPriceComparator.Add(symbolId, priceComparator);
        }


        public void RemoveSymbol(SymbolId symbolId)
        {
            ExceptionUtils.VerifyNotNull(symbolId, "SymbolId is null.");

            // Removing an id that was never added simply returns false and changes nothing.
            _symbolIdToPriceComparator.Remove(symbolId);
        }


        public void ReplaceSymbol(SymbolId symbolId)
        {
            ExceptionUtils.VerifyNotNull(symbolId, "SymbolId is null.");

            PriceComparator comparator;
            // For an id that was never added, TryGetValue leaves comparator null, and the check
            // below rejects it.
            _symbolIdToPriceComparator.TryGetValue(symbolId, out comparator);
            ExceptionUtils.VerifyNotNull(comparator, "comparator is null.");

            // The comparator object is kept and only re-fetches its specification, so callers
            // holding it see the updated scale direction.
            comparator.ReplaceSymbol(symbolId);
        }

        public IPriceComparator GetPriceComparator(SymbolId symbolId)
        {
            if (symbolId == null)
            {
                Log.Error("[PriceComparatorManager.GetPriceComparator] Symbol id is null.");
                return null;
            }

            PriceComparator result;

            // An id that was never added yields null, as a null id does.
            _symbolIdToPriceComparator.TryGetValue(symbolId, out result);

            return result;
        }
        #endregion Public Methods 
        #endregion Methods 
    }
}
