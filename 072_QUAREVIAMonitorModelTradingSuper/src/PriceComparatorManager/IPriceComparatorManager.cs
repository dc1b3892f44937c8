/*
 * Keeps price comparators keyed by SymbolId, so callers add, remove or replace a symbol and then
 * fetch its comparator.
 */
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.PriceComparatorManager;

interface IPriceComparatorManager
{
    void AddSymbol(SymbolId symbolId);
    void RemoveSymbol(SymbolId symbolId);
    void ReplaceSymbol(SymbolId symbolId);
    IPriceComparator GetPriceComparator(SymbolId symbolId);
}
