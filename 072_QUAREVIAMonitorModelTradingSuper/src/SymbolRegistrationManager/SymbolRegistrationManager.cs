using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using Log=QUAREVIA.Framework.Core.Utility.Log;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.SymbolRegistrationManager
{
    /// <summary>
    /// Manages the Ord Pos Trk Adapter symbol list.
    /// </summary>
    internal sealed class SymbolRegistrationManager : ISymbolRegistrationManager, IDisposable
    {
        #region Fields (6) 

        private readonly ISymbolSupervisor _symbolSupervisor;
        private readonly IOrderManagementProvider _orderManagementProvider;
        private readonly ISyntheticStrategyProvider _syntheticStrategyProvider;
        private readonly ITradingEnablementsHolder _tradingEnablementsHolder;
        private readonly IExpressionResolutionManager _expressionResolutionManager;
        private readonly System.Collections.Generic.HashSet<SymbolId> _registeredSymbolIds;

        #endregion Fields 

        #region Constructors (1) 

        public SymbolRegistrationManager(
            ISymbolSupervisor symbolSupervisor,
            IOrderManagementProvider orderManagementProvider,
            ISyntheticStrategyProvider syntheticStrategyProvider,
            ITradingEnablementsHolder tradingEnablementsHolder,
            IExpressionResolutionManager resolutionManager)
        {
            _symbolSupervisor = symbolSupervisor;
            _orderManagementProvider = orderManagementProvider;
            _syntheticStrategyProvider = syntheticStrategyProvider;
            _tradingEnablementsHolder = tradingEnablementsHolder;
            _expressionResolutionManager = resolutionManager;

            _registeredSymbolIds = new System.Collections.Generic.HashSet<SymbolId>();
        }

        #endregion Constructors 

        #region Methods (11) 
        #region Public Methods (7) 

        /// <summary>
        /// Called when a symbol becomes resolved.
        /// </summary>
        /// <param name="symbolId">The id of the resolved symbol.</param>
        public void AddSymbol(SymbolId symbolId)
        {
            try
            {
                // Registration needs an established connection, an enabled symbol and a valid
                // account. If any is missing, the symbol is silently skipped and not recorded.
                if (!_tradingEnablementsHolder.IsConnectionEstablished ||
                    !_tradingEnablementsHolder.IsSymbolEnabled(symbolId) ||
                    !_tradingEnablementsHolder.AccountId.IsValid())
                    return;

                // A symbol already in the set is not registered again, since the adapter accepts
                // one registration per symbol. ReplaceSymbol removes first, so reaching here means
                // it is still registered.
                if (_registeredSymbolIds.Contains(symbolId))
                {
                    // OrdPosTrkAdapter supports registering for a symbol exactly once.
                    // Do nothing here because ReplaceSymbol was actually called:
                    // the Remove of the previous was called already.
                    return;
                }

                // The id is recorded before the provider calls, so if one of them throws, the set
                // still holds the id and a later RemoveSymbol will unregister it.
                _registeredSymbolIds.Add(symbolId);

                var symbolSpec = _symbolSupervisor.GetSymbolSpecification(symbolId);

                _expressionResolutionManager.PrepareTradingOnSymbol(symbolSpec.FullSymbol);

                // The symbol id's hash code is the key the provider uses, and unregisterSymbol
                // passes the same key to CompleteTradingOnSymbol. Two ids with equal hash codes
                // would share one key.
                _orderManagementProvider.PrepareTradingOnSymbol(
                    symbolSpec.FullSymbol,
                    _tradingEnablementsHolder.AccountId,
                    symbolId.GetHashCode());

                // check if it's a symbol for the synthetic strategy
                if (symbolSpec.ExpressionType.Contains(ExpressionDataType.SyntheticStrategy))
                    _syntheticStrategyProvider.AddSyntheticStrategy(symbolSpec.FullSymbol);
            }
            catch (OrdPosTrkException exception)
            {
                throw ExceptionUtils.CreateAndLog(exception,
                    "SymbolRegistrationManager", "AddSymbol", "Exception during adding symbol.");
            }
        }

        /// <summary>
        /// Called before a symbol becomes unresolved.
        /// </summary>
        /// <param name="symbolId">The id of the unresolved symbol.</param>
        public void RemoveSymbol(SymbolId symbolId)
        {
            try
            {
                // Only ids that were actually registered are unregistered, so removing an unknown
                // id does nothing.
                if (_registeredSymbolIds.Remove(symbolId))
                {
                    unregisterSymbol(symbolId);
                }
            }
            catch (OrdPosTrkException exception)
            {
                throw ExceptionUtils.CreateAndLog(exception,
                    "SymbolRegistrationManager", "RemoveSymbol", "Exception during removing symbol.");
            }
        }

        /// <summary>
        /// Unregisters and then registers again, which lets AddSymbol pick up changed settings. If
        /// the enablement checks now fail, the symbol stays unregistered.
        /// </summary>
        public void ReplaceSymbol(SymbolId symbolId)
        {
            RemoveSymbol(symbolId);
            AddSymbol(symbolId);
        }

        /// <summary>
        /// Called when the <see cref="ITradingEnablementsHolder.IsConnectionEstablished"/>
        /// property of the <see cref="ITradingEnablementsHolder"/> is changed.
        /// </summary>
        public void OnTradingConnectionStatusChanged()
        {
            replaceAllSymbols();
        }

        /// <summary>
        /// Called when the <see cref="ITradingEnablementsHolder.AccountId"/> property (and perhaps
        /// the account's settings) of the <see cref="ITradingEnablementsHolder"/> is changed.
        /// </summary>
        public void OnAccountChanged()
        {
            replaceAllSymbols();
        }

        public void OnTradingEnablementChanged()
        {
            replaceAllSymbols();
        }


        /// <summary>
        /// Rollback all "symbol registrations" in order management provider
        /// </summary>
        public void Dispose()
        {
            try
            {
                removeAllSymbols();
            }
            catch (OrdPosTrkException exception)
            {
                // Dispose logs and swallows adapter failures rather than throwing.
                Log.Error(exception, "[SymbolRegistrationManager.Dispose] Exception during disposing the instance.");
            }
        }

        #endregion Public Methods 
        #region Private Methods (4) 

        /// <summary>
        /// With a live connection this unregisters all symbols and registers them again, so the
        /// current account and enablements apply. Otherwise all symbols are unregistered.
        /// </summary>
        private void replaceAllSymbols()
        {
            if (_tradingEnablementsHolder.IsConnectionEstablished)
            {
                removeAllSymbols();
                addAllSymbols();
            }
            else
            {
                removeAllSymbols();
            }
        }

        private void addAllSymbols()
        {
            foreach (var symbolId in _symbolSupervisor.GetResolvedSymbolIds())
                AddSymbol(symbolId);
        }

        private void removeAllSymbols()
        {
            try
            {
                // A copy is taken and the set is cleared before unregistering. If one unregister
                // throws, the rest are not retried, and the set is already empty.
                var resolvedSymbolIds = new System.Collections.Generic.HashSet<SymbolId>(_registeredSymbolIds);
                _registeredSymbolIds.Clear();

                foreach (var symbolId in resolvedSymbolIds)
                {
                    unregisterSymbol(symbolId);
                }
            }
            catch (OrdPosTrkException exception)
            {
                throw ExceptionUtils.CreateAndLog(exception,
                    "SymbolRegistrationManager", "removeAllSymbols", "Exception during removing all symbols.");
            }
        }


        private void unregisterSymbol(SymbolId symbolId)
        {
            _orderManagementProvider.CompleteTradingOnSymbol(symbolId.GetHashCode());
        }

        #endregion Private Methods 
        #endregion Methods 
    }
}
