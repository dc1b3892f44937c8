/*
 * Keeps a set of symbols that have been prepared for trading with the order management provider.
 * AddSymbol checks IsTradingAllowed, records the id and calls PrepareTradingOnSymbol. RemoveSymbol
 * and Release call CompleteTradingOnSymbol, using the same integer key, the SymbolId hash. Any
 * change in connection, enablement or account rebuilds the whole set against the new state.
 * OrdPosTrkException from the provider calls is logged and not passed to the caller.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
using QUAREVIA.Trading.FxQuoteboard.Domain;

namespace QUAREVIA.Trading.FxQuoteboard.Model
{
    internal sealed class TradingStateManager : Framework.Domain.DataContract.Observers.IReleasable
    {
        #region Construction

        /// <summary>
        /// The registered set starts empty; nothing is prepared until AddSymbol or a trading-state
        /// event runs.
        /// </summary>
        public TradingStateManager(SymbolManager symbolManager, IOrderManagementProvider orderManagementProvider,
            IOrdPosTrkUtility ordPosTrkUtility, ITradingStateProvider tradingStateProvider)
        {
            _symbolManager = symbolManager;

            _orderManagementProvider = orderManagementProvider;
            _ordPosTrkUtility = ordPosTrkUtility;

            _tradingStateProvider = tradingStateProvider;

            _registeredSymbolIds = new HashSet<SymbolId>();
        }

        #endregion

        #region IReleasable

        /// <summary>
        /// Completes trading on every registered symbol; the set is empty afterwards.
        /// </summary>
        public void Release()
        {
            removeAllSymbols();
        }

        #endregion

        #region Methods

        public void AddSymbol(SymbolId symbolId)
        {
            try
            {
                // The allowed check comes first, so a symbol that cannot trade is never recorded
                // or prepared.
                if (!IsTradingAllowed(symbolId))
                    return;

                // A repeated add returns early, so PrepareTradingOnSymbol runs at most once per
                // registration.
                if (_registeredSymbolIds.Contains(symbolId))
                    return;//Just in case

                // The id is recorded before the provider call. If PrepareTradingOnSymbol throws,
                // the id stays in the set, and a later RemoveSymbol still calls
                // CompleteTradingOnSymbol for it.
                _registeredSymbolIds.Add(symbolId);

                ModelContract.SymbolSpecification symbolSpecification = _symbolManager.GetSymbolSpecification(symbolId);
                // The key is symbolId.GetHashCode(), the Guid's hash, and unregisterSymbol must
                // pass the same value; equal SymbolIds give equal keys.
                _orderManagementProvider.PrepareTradingOnSymbol(symbolSpecification.FullSymbol, GetTradingAccountId(),
                    symbolId.GetHashCode());
            }
            catch (OrdPosTrkException exception)
            {
                Log.Error(exception, "[TradingStateManager.AddSymbol] Call failed. SymbolId {0}.", symbolId);
            }
        }

        public void RemoveSymbol(SymbolId symbolId)
        {
            try
            {
                // Remove returns false for an id that is not registered, so removing twice, or
                // removing a symbol that was refused, makes no provider call.
                if (_registeredSymbolIds.Remove(symbolId))
                    unregisterSymbol(symbolId);
            }
            catch (OrdPosTrkException exception)
            {
                Log.Error(exception, "[TradingStateManager.RemoveSymbol] Call failed. SymbolId {0}.", symbolId);
            }
        }

        public void ReplaceSymbol(SymbolId symbolId)
        {
            // Removing first lets AddSymbol re-evaluate the symbol; if it is no longer allowed, it
            // ends up unregistered.
            RemoveSymbol(symbolId);
            AddSymbol(symbolId);
        }

        /// <summary>
        /// This method checks if the trading is enabled AND the instrument is tradable.
        /// </summary>
        public bool IsTradingAllowed(SymbolId symbolId)
        {
            try
            {
                // The specification checks need no provider call; only the final clause queries
                // _ordPosTrkUtility.
                ModelContract.SymbolSpecification symbolSpecification = _symbolManager.GetSymbolSpecification(symbolId);

                // NotStarted, InProgress and Unresolved symbols are all refused.
                if (symbolSpecification.ResolutionState != Domain.ResolutionState.Resolved)
                    return false;

                // An inverted expression such as "1/EBS_EURUSD" is refused even when it resolves.
                if (symbolSpecification.IsInverted)
                    return false;

                // Can't trade options, for now...
                if (symbolSpecification.SymbolType.Contains(
                    Framework.Service.ExpressionResolutionManagerContract.ExpressionDataType.Option))
                    return false;

                // Can't trade options spread, for now...
                if (symbolSpecification.SymbolType.Contains(Framework.Service.ExpressionResolutionManagerContract
                    .ExpressionDataType.OptionsMonthlySpreadExpression))
                    return false;

                // Weekly option spreads are refused just like monthly ones.
                if (symbolSpecification.SymbolType.Contains(
                    Framework.Service.ExpressionResolutionManagerContract.ExpressionDataType.OptionsWeeklySpreadExpression))
                    return false;

                // Because && short-circuits, IsContractTradable is queried only when the
                // connection is up, enablement has arrived and the account data is not
                // AccountData.Empty.
                return _tradingStateProvider.IsConnectionEstablished &&
                       _tradingStateProvider.IsEnablementReceived &&
                       !AccountData.Empty.Equals(_tradingStateProvider.AccountData) &&
                       _ordPosTrkUtility.IsContractTradable(symbolSpecification.FullSymbol, GetTradingAccountId());
            }
            catch (OrdPosTrkException exception)
            {
                // A provider failure counts as not allowed.
                Log.Error(exception, "[TradingStateManager.IsTradingAllowed] Call failed for SymbolId: {0}.", symbolId);
                return false;
            }
        }

        public AccountId GetTradingAccountId()
        {
            // Reads the provider's current account, so the value follows account changes without
            // being cached.
            return _tradingStateProvider.AccountData.AccountId;
        }

        public AccountData GetTradingAccount()
        {
            return _tradingStateProvider.AccountData;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Connection, enablement and account changes are all handled by the same full rebuild.
        /// </summary>
        public void OnTradingConnectionStatusChanged()
        {
            replaceAllSymbols();
        }

        public void OnTradingEnablementChanged()
        {
            replaceAllSymbols();
        }

        public void OnTradingAccountChanged()
        {
            replaceAllSymbols();
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Removes all, then adds all if connection is established, which also may fix missing symbol.
        /// </summary>
        private void replaceAllSymbols()
        {
            // Symbols registered under an earlier account or enablement are completed first, so
            // the adds prepare them again under the current state.
            removeAllSymbols();
            // When the connection is down, the set stays empty after the removal.
            if (_tradingStateProvider.IsConnectionEstablished)
                addAllSymbols();
        }

        private void addAllSymbols()
        {
            // Each symbol goes through the full AddSymbol checks. An OrdPosTrkException for one
            // symbol is caught inside AddSymbol, so the loop goes on with the rest.
            foreach (SymbolId symbolId in _symbolManager.GetSymbolIds())
                AddSymbol(symbolId);
        }

        /// <remarks>
        /// "Registered symbol" means an instrument is prepared for trading via _orderManagementProvider.PrepareTradingOnSymbol.
        /// </remarks>
        private void removeAllSymbols()
        {
            try
            {
                var registeredSymbolIds =
                    new HashSet<SymbolId>(_registeredSymbolIds);//Enumeration cannot be modified during loop

                // The set is cleared before any provider call, so it is empty afterwards even if a
                // CompleteTradingOnSymbol call throws and ends the loop early.
                _registeredSymbolIds.Clear();

                foreach (SymbolId registeredSymbolId in registeredSymbolIds)
                {
                    unregisterSymbol(registeredSymbolId);
                }
            }
            catch (OrdPosTrkException exception)
            {
                Log.Error(exception, "[TradingStateManager.removeAllSymbols] Call failed.");
            }
        }

        private void unregisterSymbol(SymbolId symbolId)
        {
            // Must use the same hash key that AddSymbol passed to PrepareTradingOnSymbol.
            _orderManagementProvider.CompleteTradingOnSymbol(symbolId.GetHashCode());
        }

        #endregion

        #region Data

        private readonly SymbolManager _symbolManager;
        private readonly IOrderManagementProvider _orderManagementProvider;
        private readonly IOrdPosTrkUtility _ordPosTrkUtility;
        private readonly ITradingStateProvider _tradingStateProvider;
        /// <summary>
        /// Ids passed to PrepareTradingOnSymbol and not yet completed.
        /// </summary>
        private readonly HashSet<SymbolId> _registeredSymbolIds;

        #endregion
    }
}
