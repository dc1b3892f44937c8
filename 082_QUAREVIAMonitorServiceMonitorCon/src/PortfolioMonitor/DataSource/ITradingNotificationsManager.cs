/*
 * Extends the notifications manager for trading. Symbols are added, removed or replaced one at a
 * time, and three callbacks report changes in trading enablement, connection status and trading
 * columns. It is IDisposable, so its owner should dispose it.
 */
using System;

using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource
{
    public interface ITradingNotificationsManager: INotificationsManager, IDisposable
    {
        void AddSymbol(QUAREVIA.Monitor.Domain.Data.Identifiers.SymbolId symbolId);

        void RemoveSymbol(QUAREVIA.Monitor.Domain.Data.Identifiers.SymbolId symbolId);

        void ReplaceSymbol(QUAREVIA.Monitor.Domain.Data.Identifiers.SymbolId symbolId);

        void OnTradingEnablementChanged();

        void OnTradingConnectionStatusChanged();

        void OnHasTradingColumnsChanged();
    }
}
