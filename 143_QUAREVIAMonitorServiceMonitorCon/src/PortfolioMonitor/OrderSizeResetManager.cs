/*
 * Keeps a deadline for each symbol after which its order size should go back to the default, and
 * raises ResetOrderSizeToDefaultOccured when that deadline passes. Register stores a deadline only
 * if the connection is up, an order-size buy or sell entity exists, either side's size differs
 * from the default, and the symbol and account preferences enable reset on timeout. A one-second
 * Windows Forms timer checks the deadlines; Register starts it and Unregister stops it once no
 * deadlines remain. Changes to connection, enablement, account or preferences clear all deadlines
 * and re-register every symbol, and Release clears the deadlines and disposes the timer.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using OrderSide = QUAREVIA.Market.Domain.Data.OrderSide;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    internal sealed class OrderSizeResetManager : IReleasable
    {
        public event EventHandler<DataEventArgs<SymbolId>> ResetOrderSizeToDefaultOccured;

        private readonly ISymbolSupervisor _symbolSupervisor;
        private readonly ITradingSupervisor _tradingSupervisor;
        private readonly ITradingStateProvider _tradingStateProvider;
        private readonly ITradingPreferencesProvider _tradingPreferencesProvider;
        /// <summary>
        /// Deadlines are in UTC. Register overwrites any existing entry, so registering a symbol
        /// again restarts its countdown.
        /// </summary>
        private readonly Dictionary<SymbolId, DateTime> _symbolIdToOrderSizeResetTime;
        private Timer _timer;

        public OrderSizeResetManager(ISymbolSupervisor symbolSupervisor, ITradingSupervisor tradingSupervisor, ITradingStateProvider tradingStateProvider,
            ITradingPreferencesProvider tradingPreferencesProvider)
        {
            _symbolSupervisor = symbolSupervisor;
            _tradingSupervisor = tradingSupervisor;
            _tradingStateProvider = tradingStateProvider;
            _tradingPreferencesProvider = tradingPreferencesProvider;
            _symbolIdToOrderSizeResetTime = new Dictionary<SymbolId, DateTime>();

            // Ticks once per second, so a reset can fire up to about a second after its deadline.
            _timer = new Timer();
            _timer.Interval = 1000;
            _timer.Tick += onTimerTick;
        }

        public void Register(SymbolId symbolId)
        {
            if (!_tradingStateProvider.IsConnectionEstablished || !hasBuyOrSellOrderSizeEntityId())
                return;

            decimal defaultOrderSize = _tradingSupervisor.GetDefaultOrderSize(symbolId);
            // If both sides are already at the default there is nothing to reset, and any deadline
            // already stored for the symbol is left as it was.
            if (_tradingSupervisor.GetOrderSize(symbolId, OrderSide.Sell) == defaultOrderSize &&
                _tradingSupervisor.GetOrderSize(symbolId, OrderSide.Buy) == defaultOrderSize)
            {
                return;
            }

            var preferenceSymbol = _symbolSupervisor.GetSymbolSpecification(symbolId).PreferenceSymbol;
            var accountId = _tradingStateProvider.AccountData.AccountId;
            var symbolAccountPair = _tradingPreferencesProvider.GetContractAccountTradingPreferences(preferenceSymbol, accountId);
            if (!symbolAccountPair.ResetOrderSizeOnTimeout)
                return;

            int resetOrdersTimeout = symbolAccountPair.ResetOrderSizeTimeout;
            // For example, a timeout of 30 sets the deadline 30 seconds after the current UTC
            // time.
            DateTime resetTime = DateTime.UtcNow.AddSeconds(resetOrdersTimeout);
            _symbolIdToOrderSizeResetTime[symbolId] = resetTime;

            if (!_timer.Enabled)
            {
                _timer.Start();
            }
        }

        public void Unregister(SymbolId symbolId)
        {
            _symbolIdToOrderSizeResetTime.Remove(symbolId);
            // The timer stops only when the last deadline is removed; the next qualifying Register
            // starts it again.
            if (_symbolIdToOrderSizeResetTime.Count == 0)
            {
                _timer.Stop();
            }
        }

        public void OnTradingConnectionStatusChanged()
        {
            reRegister();
        }

        public void OnTradingEnablementChanged()
        {
            reRegister();
        }

        public void OnTradingAccountChanged()
        {
            reRegister();
        }

        public void OnTradingPreferencesChanged()
        {
            reRegister();
        }

        /// <summary>
        /// This only clears deadlines once no order-size entity remains; it does not register
        /// anything again.
        /// </summary>
        public void OnTradingEntityRemoved()
        {
            if (!hasBuyOrSellOrderSizeEntityId())
            {
                unregisterAll();
            }
        }

        #region IReleasable implementation

        public void Release()
        {
            _symbolIdToOrderSizeResetTime.Clear();
            if (_timer != null)
            {
                _timer.Tick -= onTimerTick;
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
        }

        #endregion

        private void reRegister()
        {
            // Dropping every deadline first removes symbols that no longer qualify, and each
            // symbol that still qualifies gets a fresh full timeout.
            unregisterAll();
            foreach (var symbolId in _symbolSupervisor.GetSymbolIds())
            {
                Register(symbolId);
            }
        }

        private void onTimerTick(object sender, EventArgs e)
        {
            DateTime currentTime = DateTime.UtcNow;
            // Due symbols are collected first because Unregister removes entries, and changing the
            // dictionary during enumeration would throw.
            List<SymbolId> symbolIdsToReset = new List<SymbolId>();
            foreach (var symbolIdResetTimePair in _symbolIdToOrderSizeResetTime)
            {
                if (currentTime >= symbolIdResetTimePair.Value)
                {
                    symbolIdsToReset.Add(symbolIdResetTimePair.Key);
                }
            }
            foreach (var symbolId in symbolIdsToReset)
            {
                // The symbol is unregistered before the event is raised, so a handler that changes
                // the order size can register it again.
                Unregister(symbolId);
                EventsHelper.InvokeEventHandler(ResetOrderSizeToDefaultOccured, this, new DataEventArgs<SymbolId>(symbolId));
            }
        }

        private void unregisterAll()
        {
            foreach (var symbolId in new List<SymbolId>(_symbolIdToOrderSizeResetTime.Keys))
            {
                Unregister(symbolId);
            }
        }

        private bool hasBuyOrSellOrderSizeEntityId()
        {
            // Returns true as soon as any trading entity has the OrderSizeBuy or OrderSizeSell
            // type.
            foreach (var tradingEntityId in _tradingSupervisor.GetTradingEntityIds())
            {
                TradingEntityType tradingEntityType = _tradingSupervisor.GetTradingEntityType(tradingEntityId);
                if (tradingEntityType == TradingEntityType.OrderSizeBuy ||
                    tradingEntityType == TradingEntityType.OrderSizeSell)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
