using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Monitor.Model.TradingSupervisor
{
    /// <summary>
    /// Interface for OrderSpeculationTypeManager.
    /// </summary>
    internal interface IOrderSpeculationTypeManager : IArchiveSerializable, IDisposable
    {
        #region Methods


        /// <summary>
        /// Resets order speculation type to default value for symbol
        /// </summary>
        /// <param name="symbolId">Symbol Id</param>
        void AddSymbol(SymbolId symbolId);

        /// <summary>
        /// Removes symbol from manager
        /// </summary>
        /// <param name="symbolId">Symbol id for remove</param>
        void RemoveSymbol(SymbolId symbolId);

        /// <summary>
        /// Replaces symbol
        /// </summary>
        /// <param name="symbolId">Symbol id for replace</param>
        /// <param name="isNewSymbolEntered">Indicates whether new symbol entered or existed symbol selected</param>
        void ReplaceSymbol(SymbolId symbolId, bool isNewSymbolEntered);

        /// <summary>
        /// Gets order speculation type by symbol Id
        /// </summary>
        /// <param name="symbolId">Symbol Id</param>
        /// <returns>Order speculation type</returns>
        OrderSpeculationType GetOrderSpeculationType(SymbolId symbolId);

        /// <summary>
        /// Sets order speculation type
        /// </summary>
        /// <param name="symbolId">Symbol id</param>
        /// <param name="orderSpeculationType">Order speculation type to set</param>
        void SetOrderSpeculationType(SymbolId symbolId, OrderSpeculationType orderSpeculationType);

        /// <summary>
        /// Gets list of order fill effects valid for symbol.
        /// </summary>
        /// <param name="symbolId">Symbol Id</param>
        /// <returns>Sequence of values.</returns>
        IEnumerable<OrderFillEffect> GetAvailableOrderFillEffectValues(SymbolId symbolId);

        /// <summary>
        /// Returns order fill effect for symbol.
        /// </summary>
        /// <param name="symbolId">Symbol Id</param>
        /// <returns>Returns order fill effect value.</returns>
        OrderFillEffect GetOrderFillEffect(SymbolId symbolId);

        /// <summary>
        /// Sets order fill effect for symbol.
        /// </summary>
        /// <param name="symbolId">Symbol Id</param>
        /// <param name="fillEffect">Order fill effect value.</param>
        void SetOrderFillEffect(SymbolId symbolId, OrderFillEffect fillEffect);

        /// <summary>
        /// Marks contract's root settings resolution as received.
        /// </summary>
        void SetContractRootSettingsReceived();

        #endregion

        #region Events

        /// <summary>
        /// Contract's root settings were received.
        /// </summary>
        event EventHandler<EventArgs> ContractRootSettingsReceived;

        /// <summary>
        /// Order fill effect value for symbol was changed.
        /// </summary>
        event EventHandler<DataEventArgs<SymbolId>> OrderFillEffectChanged;

        /// <summary>
        /// Order speculation type value for symbol was changed.
        /// </summary>
        event EventHandler<DataEventArgs<SymbolId>> OrderSpeculationTypeChanged;

        #endregion
    }
}
