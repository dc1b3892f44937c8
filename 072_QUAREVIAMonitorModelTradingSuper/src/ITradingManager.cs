/*
 * Declares the operations shared by the trading managers: symbol lifecycle, adding and removing
 * trading entities by type, listing entity ids with their types, fetching a typed output per
 * symbol, entity and distance, and reacting to enablement, account and connection changes.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.TradingSupervisor
{
    internal interface ITradingManager
    {
        void AddSymbol(SymbolId symbolId);

        void RemoveSymbol(SymbolId symbolId);

        void ReplaceSymbol(SymbolId symbolId);

        TradingEntityId AddTradingEntity(TradingEntityType tradingEntityType);

        void RemoveTradingEntity(TradingEntityId tradingEntityId);

        IEnumerable<TypedPair<TradingEntityId, TradingEntityType>> GetTradingEntityIdToTradingEntityTypeMap();

        /// <summary>
        /// T is limited to reference types, so implementations can return null.
        /// </summary>
        T GetTradingOutput<T>(SymbolId symbolId, TradingEntityId tradingEntityId, int distance)
            where T : class;

        void OnTradingEnablementChanged();

        void OnAccountChanged();

        void OnTradingConnectionStatusChanged();
    }
}
