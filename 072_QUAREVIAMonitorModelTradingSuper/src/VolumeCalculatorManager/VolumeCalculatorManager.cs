/*
 * Keeps three volume calculators for each symbol and price side and hands them out on request.
 * AddSymbol builds calculators only for symbols whose specification is resolved. For each of Ask
 * and Bid it makes a standard one, a cumulative one that returns null outside the book's price
 * range, and a cumulative one that skips that check. The cumulative ones share the symbol's price
 * comparator. The three maps are filled and emptied together under the same symbol-and-side keys,
 * and the getters only read them, returning null for a missing entry.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisor.PriceComparatorManager;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.VolumeCalculatorManager
{
    /// <summary>
    /// Volume calculator manager.
    /// </summary>
    internal sealed class VolumeCalculatorManager : IVolumeCalculatorManager
    {
        #region Creation Functions
        public VolumeCalculatorManager(ISymbolSupervisor symbolSupervisor,
            IPriceComparatorManager priceComparatorManager)
        {
            _symbolSupervisor = QUAREVIAUtils.EnsureArgumentNotNull(symbolSupervisor, "symbolSupervisor");
            _priceComparatorManager = QUAREVIAUtils.EnsureArgumentNotNull(priceComparatorManager, "priceComparatorManager");
            _standardVolumeCalculatorMap =
                new Dictionary<Tuple<SymbolId, PriceType>, StandardVolumeCalculator>();
            _cumulativeVolumeCalculatorMap =
                new Dictionary<Tuple<SymbolId, PriceType>, CumulativeVolumeCalculator>();
            _customPriceCumulativeVolumeCalculatorMap =
                new Dictionary<Tuple<SymbolId, PriceType>, CumulativeVolumeCalculator>();
        }
        #endregion

        #region IVolumeCalculatorManager Members
        public void AddSymbol(SymbolId symbolId)
        {
            ExceptionUtils.VerifyNotNull(symbolId, "SymbolId is null.");

            SymbolSpecification symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);
            ExceptionUtils.VerifyNotNull(symbolSpecification, "Symbol specification is null.");
            // An unresolved symbol returns here before RemoveSymbol runs, so any calculators
            // already stored for it stay in place.
            if (symbolSpecification.ResolveState != ResolveState.Resolved)
            {
                Log.Debug("[VolumeCalculatorManager.AddSymbol] Calculator not created because of symbol is not resolved.");
                return;
            }

            var priceComparator = _priceComparatorManager.GetPriceComparator(symbolId);

            // Clearing first keeps the Dictionary.Add calls below from throwing on keys left by an
            // earlier AddSymbol for the same symbol.
            RemoveSymbol(symbolId);

            // Tuple keys compare by value using SymbolId's own equality, so a new Tuple built in a
            // getter finds the entry made here.
            var key = new Tuple<SymbolId, PriceType>(symbolId, PriceType.Ask);
            _standardVolumeCalculatorMap.Add(key, new StandardVolumeCalculator(PriceType.Ask));
            _cumulativeVolumeCalculatorMap.Add(key, new CumulativeVolumeCalculator(priceComparator, PriceType.Ask, false));
            // The true flag builds the variant whose range check is skipped, so it returns a sum
            // even for a price beyond the book's first or last level.
            _customPriceCumulativeVolumeCalculatorMap.Add(key, new CumulativeVolumeCalculator(priceComparator, PriceType.Ask, true));
            key = new Tuple<SymbolId, PriceType>(symbolId, PriceType.Bid);
            _standardVolumeCalculatorMap.Add(key, new StandardVolumeCalculator(PriceType.Bid));
            _cumulativeVolumeCalculatorMap.Add(key, new CumulativeVolumeCalculator(priceComparator, PriceType.Bid, false));
            _customPriceCumulativeVolumeCalculatorMap.Add(key, new CumulativeVolumeCalculator(priceComparator, PriceType.Bid, true));
        }

        public void RemoveSymbol(SymbolId symbolId)
        {
            ExceptionUtils.VerifyNotNull(symbolId, "SymbolId is null.");

            var key = new Tuple<SymbolId, PriceType>(symbolId, PriceType.Ask);
            // Dictionary.Remove does nothing for an absent key, so this also works for symbols
            // that were never added.
            _standardVolumeCalculatorMap.Remove(key);
            _cumulativeVolumeCalculatorMap.Remove(key);
            _customPriceCumulativeVolumeCalculatorMap.Remove(key);
            key = new Tuple<SymbolId, PriceType>(symbolId, PriceType.Bid);
            _standardVolumeCalculatorMap.Remove(key);
            _cumulativeVolumeCalculatorMap.Remove(key);
            _customPriceCumulativeVolumeCalculatorMap.Remove(key);
        }

        public void ReplaceSymbol(SymbolId symbolId)
        {
            ExceptionUtils.VerifyNotNull(symbolId, "SymbolId is null.");

            // If the symbol is no longer resolved, AddSymbol returns early and the symbol ends up
            // with no calculators.
            RemoveSymbol(symbolId);
            AddSymbol(symbolId);
        }

        public IVolumeCalculator GetStandardVolumeCalculator(SymbolId symbolId, PriceType priceType)
        {
            // A null symbol is logged and gives null, the same result as an unknown symbol.
            if (symbolId == null)
            {
                Log.Error("[VolumeCalculatorManager.GetStandardVolumeCalculator] Symbol id is null.");
                return null;
            }

            var key = new Tuple<SymbolId, PriceType>(symbolId, priceType);
            // TryGetValue leaves result null when the key is missing, so unknown symbols and any
            // price type other than Ask or Bid give null.
            _standardVolumeCalculatorMap.TryGetValue(key, out StandardVolumeCalculator result);
            return result;
        }

        public IVolumeCalculator GetCumulativeVolumeCalculator(SymbolId symbolId, PriceType priceType)
        {
            if (symbolId == null)
            {
                Log.Error("[VolumeCalculatorManager.GetCumulativeVolumeCalculator] Symbol id is null.");
                return null;
            }

            var key = new Tuple<SymbolId, PriceType>(symbolId, priceType);
            _cumulativeVolumeCalculatorMap.TryGetValue(key, out CumulativeVolumeCalculator result);
            return result;
        }

        public IVolumeCalculator GetCustomPriceCumulativeVolumeCalculator(SymbolId symbolId, PriceType priceType)
        {
            if (symbolId == null)
            {
                Log.Error("[VolumeCalculatorManager.GetCustomPriceCumulativeVolumeCalculator] Symbol id is null.");
                return null;
            }

            var key = new Tuple<SymbolId, PriceType>(symbolId, priceType);
            // Same lookup as the other getters, against the map of calculators built with the
            // range check skipped.
            _customPriceCumulativeVolumeCalculatorMap.TryGetValue(key, out CumulativeVolumeCalculator result);
            return result;
        }
        #endregion

        private readonly ISymbolSupervisor _symbolSupervisor;
        /// <summary>
        /// The standard, cumulative and custom-price maps share one key set: each holds the Ask and
        /// Bid entries of every added, resolved symbol.
        /// </summary>
        private readonly Dictionary<Tuple<SymbolId, PriceType>, StandardVolumeCalculator>
            _standardVolumeCalculatorMap;
        private readonly Dictionary<Tuple<SymbolId, PriceType>, CumulativeVolumeCalculator>
            _cumulativeVolumeCalculatorMap;
        private readonly Dictionary<Tuple<SymbolId, PriceType>, CumulativeVolumeCalculator>
            _customPriceCumulativeVolumeCalculatorMap;
        private readonly IPriceComparatorManager _priceComparatorManager;
    }
}
