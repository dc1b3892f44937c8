/*
 * Combines trading flags that callers set with live values read from a symbol supervisor and a
 * trading state provider. The enablement flags and HasTradingColumns are plain settable
 * properties, while the account and connection values are read from the provider on every access,
 * and symbol eligibility is checked against the supervisor's current list.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderEntry;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Model.Data;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    internal sealed class TradingEnablementsHolder : ITradingEnablementsHolder
    {
        public TradingEnablementsHolder(ISymbolSupervisor symbolSupervisor, ITradingStateProvider tradingStateProvider)
        {
            _symbolSupervisor = symbolSupervisor.EnsureArgumentNotNull("symbolSupervisor");
            _tradingStateProvider = tradingStateProvider.EnsureArgumentNotNull("tradingStateProvider");

            IsTradingEnabled = false;
            HasTradingColumns = false;
        }

        public bool IsTradingEnabled { get; set; }

        public bool IsOrderPlacementEnabled { get; set; }

        public bool IsOrderModificationEnabled { get; set; }

        public bool IsOrderCancellationEnabled { get; set; }

        /// <summary>
        /// Not cached, so each read reflects the provider's current account data.
        /// </summary>
        public AccountId AccountId { get { return _tradingStateProvider.AccountData.AccountId; } }

        public bool IsConnectionEstablished { get { return _tradingStateProvider.IsConnectionEstablished; } }

        public bool IsSymbolEnabled(SymbolId symbolId)
        {
            // A null or unlisted symbol yields false, so GetSymbolSpecification is only asked for
            // ids the supervisor currently reports.
            if (symbolId == null || !_symbolSupervisor.GetSymbolIds().Contains(symbolId))
            {
                return false;
            }

            return _symbolSupervisor.GetSymbolSpecification(symbolId).IsSymbolEnabledForTrading();
        }

        public bool HasTradingColumns { get; set; }

        private readonly ISymbolSupervisor _symbolSupervisor;
        private readonly ITradingStateProvider _tradingStateProvider;
    }
}
