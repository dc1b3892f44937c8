/*
 * Manages volume calculators by SymbolId, where symbols are added, removed or replaced, and
 * standard, cumulative or custom-price cumulative calculators are fetched for each symbol and
 * price type.
 */
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.VolumeCalculatorManager;

interface IVolumeCalculatorManager
{
    void AddSymbol(SymbolId symbolId);
    void RemoveSymbol(SymbolId symbolId);
    void ReplaceSymbol(SymbolId symbolId);
    IVolumeCalculator GetStandardVolumeCalculator(SymbolId symbolId, PriceType priceType);
    IVolumeCalculator GetCumulativeVolumeCalculator(SymbolId symbolId, PriceType priceType);
    IVolumeCalculator GetCustomPriceCumulativeVolumeCalculator(SymbolId symbolId, PriceType priceType);
}
