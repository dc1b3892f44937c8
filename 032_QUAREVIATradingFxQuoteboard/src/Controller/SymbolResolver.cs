/*
 * Tracks symbol-resolution requests placed with the expression resolution manager for quoteboard
 * symbol ids. A request stays in the pending map until the manager reports it resolved, and then
 * moves to the resolved map. SymbolResolved fires on that move, and SymbolRemoved fires when the
 * manager drops a request held in either map. Resolve cancels the symbol's earlier request before
 * placing a new one, so each symbol has at most one tracked request. Dispose unsubscribes and
 * releases all remaining requests. Manager events for request ids that are not tracked are
 * ignored.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.FxQuoteboard.Domain;
using QUAREVIA.Framework.Domain.Data.Collections;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;

namespace QUAREVIA.Trading.FxQuoteboard.Controller
{
    internal sealed class SymbolResolver : IDisposable
    {
        /// <summary>
        /// Subscribing here ties this object to the manager until Dispose removes the handlers.
        /// </summary>
        public SymbolResolver(IExpressionResolutionManager expressionResolutionManager)
        {
            _expressionResolutionManager = expressionResolutionManager;
            _expressionResolutionManager.ExpressionResolved += onExpressionResolved;
            _expressionResolutionManager.ExpressionRemoved += onExpressionRemoved;
        }

        public event EventHandler<SymbolResolvedEventArgs> SymbolResolved;
        public event EventHandler<DataEventArgs<SymbolId>> SymbolRemoved;

        /// <summary>
        /// Resolves the specified symbol.
        /// </summary>
        /// <param name="symbolId">The symbol id.</param>
        /// <param name="symbolToResolve">The symbol to resolve.</param>
        public void Resolve(SymbolId symbolId, String symbolToResolve)
        {
            // A null or empty symbol returns before cancelling, so any earlier request for that
            // symbol id stays in place.
            if (String.IsNullOrEmpty(symbolToResolve))
            {
                return;
            }

            // The old request is released and forgotten, so a late result for it finds its id in
            // neither map and is ignored.
            CancelResolve(symbolId);

            uint requestId = _expressionResolutionManager.PlaceRequest(symbolToResolve);
            // The two-way map lets events look up the symbol by request id and lets CancelResolve
            // look up the request by symbol id.
            _symbolsPendingForResolve.Add(requestId, symbolId);

            Log.Info("[SymbolResolver.Resolve] Finish. ProposedSymbol: {0}, SymbolId: {1}, RequestId: {2}.", symbolToResolve, symbolId, requestId);
        }

        /// <summary>
        /// Cancels resolve for the specified symbol.
        /// </summary>
        /// <param name="symbolId">The symbol id.</param>
        public void CancelResolve(SymbolId symbolId)
        {
            Log.Info("[SymbolResolver.CancelResolve] Start. SymbolId: {0}.", symbolId);

            uint requestId;
            // Returns after a pending hit because Resolve never leaves a symbol both pending and
            // resolved.
            if (_symbolsPendingForResolve.TryGetKey(symbolId, out requestId))
            {
                _expressionResolutionManager.ReleaseRequest(requestId);
                _symbolsPendingForResolve.Remove(requestId);
                return;
            }
            if (_resolvedSymbols.TryGetKey(symbolId, out requestId))
            {
                _expressionResolutionManager.ReleaseRequest(requestId);
                _resolvedSymbols.Remove(requestId);
            }
        }

        #region Implementation of IDisposable

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <filterpriority>2</filterpriority>
        public void Dispose()
        {
            _expressionResolutionManager.ExpressionResolved -= onExpressionResolved;
            _expressionResolutionManager.ExpressionRemoved -= onExpressionRemoved;
            // The handlers are removed first, so no resolve or remove handler runs while the
            // remaining requests are released.
            cancelAllRequests();
        }

        #endregion

        #region Event handlers

        private void onExpressionResolved(object sender, ResolvedExpressionArgs e)
        {
            Log.Info("[SymbolResolver.onExpressionResolved] Start. RequestId: {0}.", e.RequestId);

            SymbolId symbolId;
            // Only pending requests are acted on. The entry moves to the resolved map before
            // SymbolResolved is raised, so a handler that calls CancelResolve finds the request
            // there.
            if (_symbolsPendingForResolve.TryGetValue(e.RequestId, out symbolId))
            {
                var resolvedSymbolEventArgs = new SymbolResolvedEventArgs(symbolId, e.ResolvedExpressionData);
                _symbolsPendingForResolve.Remove(e.RequestId);
                _resolvedSymbols.Add(e.RequestId, symbolId);

                EventsHelper.InvokeEventHandler(SymbolResolved, this, resolvedSymbolEventArgs);
            }
        }

        private void onExpressionRemoved(object sender, ExpressionRemovedEventArgs e)
        {
            Log.Info("[SymbolResolver.onExpressionRemoved] Start. RequestId: {0}.", e.RequestId);

            SymbolId symbolId;
            // A removed request is dropped from whichever map holds it and reported once; ids held
            // in neither map are ignored.
            if (_symbolsPendingForResolve.TryGetValue(e.RequestId, out symbolId))
            {
                _symbolsPendingForResolve.Remove(e.RequestId);
                EventsHelper.InvokeEventHandler(SymbolRemoved, this, new DataEventArgs<SymbolId>(symbolId));
            }
            else
            {
                if (_resolvedSymbols.TryGetValue(e.RequestId, out symbolId))
                {
                    _resolvedSymbols.Remove(e.RequestId);
                    EventsHelper.InvokeEventHandler(SymbolRemoved, this, new DataEventArgs<SymbolId>(symbolId));
                }
            }
        }

        #endregion

        #region Helper methods

        private void cancelAllRequests()
        {
            // The loops only release requests, and the maps are cleared afterwards so the key
            // collections are not modified while being enumerated.
            foreach (uint requestId in _symbolsPendingForResolve.Keys)
            {
                _expressionResolutionManager.ReleaseRequest(requestId);
            }
            foreach (uint requestId in _resolvedSymbols.Keys)
            {
                _expressionResolutionManager.ReleaseRequest(requestId);
            }
            _symbolsPendingForResolve.Clear();
            _resolvedSymbols.Clear();
        }

        #endregion

        #region Read only properties

        private readonly IExpressionResolutionManager _expressionResolutionManager;
        /// <summary>
        /// Pending holds requests placed but not yet resolved, and resolved holds those the manager
        /// has answered; a symbol id appears in at most one of them.
        /// </summary>
        private readonly DualMap<UInt32, SymbolId> _symbolsPendingForResolve = new DualMap<uint, SymbolId>();//(RequestId, SymbolId)
        private readonly DualMap<UInt32, SymbolId> _resolvedSymbols = new DualMap<UInt32, SymbolId>();//(RequestId, SymbolId)

        #endregion
    }

    /// <summary>
    /// It's event arguments for the SymbolResolver.SymbolResolved event.
    /// </summary>
    internal sealed class SymbolResolvedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolResolvedEventArgs" /> class.
        /// </summary>
        /// <param name="symbolId">The symbol id.</param>
        /// <param name="resolvedExpressionData">The resolved expression data.</param>
        public SymbolResolvedEventArgs(SymbolId symbolId, IResolvedExpressionData resolvedExpressionData)
        {
            SymbolId = symbolId;
            ResolvedExpressionData = resolvedExpressionData;
        }

        /// <summary>
        /// Carries the quoteboard symbol id together with the manager's resolution result for that
        /// request.
        /// </summary>
        public readonly SymbolId SymbolId;
        public readonly IResolvedExpressionData ResolvedExpressionData;
    }
}
