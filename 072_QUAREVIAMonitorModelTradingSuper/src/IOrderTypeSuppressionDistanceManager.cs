/*
 * Declares a per-symbol manager of order-type suppression distance outputs. Callers fetch an
 * output per symbol, replace or remove symbols, forward account, enablement, connection, column,
 * Dom depth and compression changes, and submit custom price text per price type, which reports a
 * bool result.
 */
using System;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.Monitor.Model.TradingSupervisor
{
    internal interface IOrderTypeSuppressionDistanceManager : IDisposable
    {
        #region Methods

        IOrderTypeSuppressionDistanceOutput GetOrderTypeSuppressionDistanceOutput(SymbolId symbolId);

        void ReplaceSymbol(SymbolId symbolId);

        void RemoveSymbol(SymbolId symbolId);

        void OnAccountChanged();

        void ProcessDomDepthChange(SymbolId symbolId);

        void ProcessDomCompressionModeChange(SymbolId symbolId);

        void OnTradingEnablementChanged();

        void OnTradingConnectionStatusChanged();

        void OnHasTradingColumnsChanged();

        bool ProcessCustomPriceEditing(PriceType priceType, SymbolId symbolId, string priceAsString);

        #endregion

        #region Events

        /// <summary>
        /// Raised with plain EventArgs, so handlers must query outputs again to see what changed.
        /// </summary>
        event EventHandler<EventArgs> SuppressionDistanceChanged;

        #endregion
    }
}
