/*
 * Answers the board's per-row trading questions: which account trades, whether trading is allowed
 * for a row, and which order properties menu manager is built over the shared data source. Trading
 * allowance is cached per symbol in Synchronize and read by row index, so Synchronize must run
 * after the data source's ID list changes.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Trading.FxQuoteboard.ControllerContract;
using QUAREVIA.Trading.FxQuoteboard.Domain;
using QUAREVIA.Trading.FxQuoteboard.ModelContract;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;

namespace QUAREVIA.Trading.FxQuoteboard.Controller
{
    internal sealed class FxQuoteboardTradingStateSource : IFxQuoteboardTradingStateSource
    {
        private readonly ITradingStateProvider _tradingStateProvider;
        private readonly IFxQuoteboardSupervisor _fxQuoteboardSupervisor;
        private readonly FxQuoteboardDataSource _dataSource;
        private readonly OrderPropertiesMenuManager _orderPropertiesMenuManager;
        /// <summary>
        /// Snapshot of the supervisor's answer for each symbol, rebuilt in full by Synchronize.
        /// </summary>
        private readonly IDictionary<SymbolId, bool> _symbolIdToTradingAllowance;

        public FxQuoteboardTradingStateSource(ITradingStateProvider tradingStateProvider, IOrderGraphics orderGraphics,
                                              IFxQuoteboardSupervisor fxQuoteboardSupervisor,
                                              FxQuoteboardDataSource dataSource)
        {
            _tradingStateProvider = tradingStateProvider;
            _fxQuoteboardSupervisor = fxQuoteboardSupervisor;
            _dataSource = dataSource;

            _orderPropertiesMenuManager = new OrderPropertiesMenuManager(orderGraphics, fxQuoteboardSupervisor.GetOrderPropertiesManager(), dataSource);
            _symbolIdToTradingAllowance = new Dictionary<SymbolId, bool>();
        }

        public AccountId TradingAccountId
        {
            get { return _tradingStateProvider.AccountData.AccountId; }
        }

        public IOrderPropertiesMenuManager OrderPropertiesMenuManager
        {
            get { return _orderPropertiesMenuManager; }
        }

        public bool IsTradingDisconnected()
        {
            var isTradingDisconnected = _tradingStateProvider.CanEstablishConnection;
            return isTradingDisconnected;
        }

        public bool IsTradingAllowed(int dataSourceRowIndex)
        {
            var symbolId = _dataSource.SymbolIds[dataSourceRowIndex];
            // Throws KeyNotFoundException for a symbol added to the data source after the last
            // Synchronize.
            var tradingAllowance = _symbolIdToTradingAllowance[symbolId];
            return tradingAllowance;
        }

        public void Synchronize()
        {
            // Clearing first drops entries for symbols no longer on the board, so the cache holds
            // exactly the current IDs.
            _symbolIdToTradingAllowance.Clear();
            foreach (SymbolId symbolId in _dataSource.SymbolIds)
            {
                _symbolIdToTradingAllowance[symbolId] = _fxQuoteboardSupervisor.IsTradingAllowed(symbolId);
            }
        }
    }
}
