/*
 * Tracks symbols by SymbolId and takes change notifications for the trading connection status,
 * trading enablement and the account, and it implements IDisposable.
 */
using System;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.SymbolRegistrationManager;

interface ISymbolRegistrationManager : IDisposable
{
    void AddSymbol(SymbolId symbolId);
    void RemoveSymbol(SymbolId symbolId);
    void ReplaceSymbol(SymbolId symbolId);
    void OnTradingConnectionStatusChanged();
    void OnTradingEnablementChanged();
    void OnAccountChanged();
}
