/*
 * Declares per-symbol operations for an order speculation type and an order fill effect. Add,
 * remove and replace calls manage which symbols are tracked, and getters and setters cover both
 * values. Change events carry the affected symbol, and one further event signals that contract
 * root settings arrived.
 */
using System;

namespace QUAREVIA.Monitor.Model.TradingSupervisor
{
    using System;
    using System.Collections.Generic;
    using Domain.Data;
    using Domain.Data.Identifiers;
    using Framework.Domain.DataContract.Observers;

    public interface IOrderSpeculationTypeManager
    {
        event EventHandler<DataEventArgs<SymbolId>> OrderSpeculationTypeChanged;

        event EventHandler<DataEventArgs<SymbolId>> OrderFillEffectChanged;

        event EventHandler<EventArgs> ContractRootSettingsReceived; 

        void AddSymbol(SymbolId symbolId);

        void RemoveSymbol(SymbolId symbolId);

        void ReplaceSymbol(SymbolId symbolId, bool isNewSymbolEntered);

        OrderSpeculationType GetOrderSpeculationType(SymbolId symbolId);

        void SetOrderSpeculationType(SymbolId symbolId, OrderSpeculationType orderSpeculationType);

        IEnumerable<OrderFillEffect> GetAvailableOrderFillEffectValues(SymbolId symbolId);

        OrderFillEffect GetOrderFillEffect(SymbolId symbolId);

        void SetOrderFillEffect(SymbolId symbolId, OrderFillEffect fillEffect);
    }
}
