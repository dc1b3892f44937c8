/*
 * Counts down, per symbol, how long a non-default order size may stay before it is reset, and
 * raises ResetOrderSizeToDefault when that time is up. Register records a UTC deadline only if
 * trading is allowed, the size is not the default and the account's preferences enable the reset.
 * A one-second Windows Forms timer runs while any deadline is pending and fires the due symbols.
 * Each trading state or preference change drops all deadlines and registers the supervisor's
 * symbols again, so their countdowns restart from now.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Trading.FxQuoteboard.Domain;
using QUAREVIA.Trading.FxQuoteboard.ModelContract;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;

namespace QUAREVIA.Trading.FxQuoteboard.Controller
{
    internal sealed class OrderSizeResetManager : IReleasable
    {
        private readonly IFxQuoteboardSupervisor _fxQuoteboardSupervisor;
        private readonly ITradingStateProvider _tradingStateProvider;
        private readonly ITradingPreferencesProvider _tradingPreferencesProvider;
        private readonly Dictionary<SymbolId, DateTime> _symbolIdToOrderSizeResetTime;
        /// <summary>
        /// Ticks every 1000 ms on the UI thread; Register starts it, it stops once no deadline
        /// remains, and Release sets it to null.
        /// </summary>
        private Timer _timer;

        public OrderSizeResetManager(IFxQuoteboardSupervisor fxQuoteboardSupervisor, ITradingStateProvider tradingStateProvider, ITradingPreferencesProvider tradingPreferencesProvider)
        {
            _fxQuoteboardSupervisor = fxQuoteboardSupervisor;
            _tradingStateProvider = tradingStateProvider;
            _tradingPreferencesProvider = tradingPreferencesProvider;

            _symbolIdToOrderSizeResetTime = new Dictionary<SymbolId, DateTime>();
            _timer = new Timer();
            _timer.Interval = 1000;
            _timer.Tick += onTimerTick;
        }

        public void Register(SymbolId symbolId)
        {
            if (!_fxQuoteboardSupervisor.IsTradingAllowed(symbolId))
            {
                return;
            }

            if (_fxQuoteboardSupervisor.GetOrderSizeData(symbolId).IsDefault)
            {
                return;
            }

            string symbolName = _fxQuoteboardSupervisor.GetSymbolSpecification(symbolId).TradingPreferenceSymbol;
            var contractAccountId = _tradingStateProvider.AccountData.AccountId;
            IContractAccountTradingPreferences contractAccountTradingPreferences =
                _tradingPreferencesProvider.GetContractAccountTradingPreferences(symbolName, contractAccountId);

            if (!contractAccountTradingPreferences.ResetOrderSizeOnTimeout)
            {
                return;
            }

            int resetOrderSizeTimeout = contractAccountTradingPreferences.ResetOrderSizeTimeout;
            // Registering again overwrites the deadline; for example, a 30-second timeout
            // registered at time t gives t plus 30 s, and the reset fires on the first tick at or
            // after that, at most about one second late.
            var orderSizeResetTime = DateTime.UtcNow.AddSeconds(resetOrderSizeTimeout);
            _symbolIdToOrderSizeResetTime[symbolId] = orderSizeResetTime;
            _timer.Start();
        }

        public void Unregister(SymbolId symbolId)
        {
            _symbolIdToOrderSizeResetTime.Remove(symbolId);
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

        public event EventHandler<DataEventArgs<SymbolId>> ResetOrderSizeToDefault;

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

        private void reRegister()
        {
            // Keys are copied first because Unregister removes entries from the dictionary that
            // would otherwise be walked.
            var symbolIds = new List<SymbolId>(_symbolIdToOrderSizeResetTime.Keys);
            foreach (SymbolId symbolId in symbolIds)
            {
                Unregister(symbolId);
            }

            foreach (SymbolId symbolId in _fxQuoteboardSupervisor.GetSymbolIds())
            {
                Register(symbolId);
            }
        }

        private void onTimerTick(object sender, EventArgs e)
        {
            var utcNow = DateTime.UtcNow;

            // Due symbols are collected first, since calling Unregister inside the dictionary loop
            // would invalidate the enumerator.
            var expiredTimersSymbolIds = new List<SymbolId>();
            foreach (var idToTime in _symbolIdToOrderSizeResetTime)
            {
                if (utcNow >= idToTime.Value)
                {
                    expiredTimersSymbolIds.Add(idToTime.Key);
                }
            }

            foreach (var symbolId in expiredTimersSymbolIds)
            {
                // Unregistered before the event is raised, so a handler that calls Register sets a
                // fresh deadline that is not removed afterwards.
                Unregister(symbolId);
                EventsHelper.InvokeEventHandler(ResetOrderSizeToDefault, this, new DataEventArgs<SymbolId>(symbolId));
            }
        }
    }
}
