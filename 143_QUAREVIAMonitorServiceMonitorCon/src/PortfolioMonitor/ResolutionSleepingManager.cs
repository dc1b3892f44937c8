/*
 * Defers symbol resolution until the rows showing those symbols are woken. Symbols are queued with
 * EnqueueForResolve. AwakeRows then reads the given rows from the data source and starts
 * resolution through the resolver for queued symbols whose rows have not started. It raises
 * ResolutionStarted only for the symbols still not resolved afterwards. CancelResolve drops a
 * symbol from both the queue and the resolver, and the completion event is passed straight through
 * to the resolver.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorController.SymbolResolver;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    internal sealed class ResolutionSleepingManager: IRowSleepingStateSetter
    {
        private readonly IPortfolioMonitorDataSource _dataSource;
        private readonly SymbolResolver.SymbolResolver _symbolResolver;
        /// <summary>
        /// Pending symbols, kept free of duplicates by EnqueueForResolve; an entry leaves only when
        /// cancelled or started in AwakeRows.
        /// </summary>
        private readonly List<SymbolId> _symbolsToResolve = new List<SymbolId>();

        public ResolutionSleepingManager(IPortfolioMonitorDataSource dataSource, SymbolResolver.SymbolResolver symbolResolver)
        {
            _dataSource = dataSource.EnsureArgumentNotNull("dataSource");
            _symbolResolver = symbolResolver.EnsureArgumentNotNull("symbolResolver");
        }

        public event EventHandler<DataEventArgs<IEnumerable<SymbolId>>> ResolutionStarted;

        public void EnqueueForResolve(SymbolId symbolId)
        {
            if (!_symbolsToResolve.Contains(symbolId))
            {
                _symbolsToResolve.Add(symbolId);
            }
        }

        /// <summary>
        /// The resolver is told to cancel even when the symbol was never queued or has already been
        /// started.
        /// </summary>
        public void CancelResolve(SymbolId symbolId)
        {
            _symbolsToResolve.Remove(symbolId);
            _symbolResolver.CancelResolve(symbolId);
        }

        public void AwakeRows(IEnumerable<int> rowIndices)
        {
            var startedSymbols = new List<SymbolId>(_symbolsToResolve.Count);

            // Starting actual resolution
            foreach (var rowIndex in rowIndices)
            {
                // Each index must be valid for the data source's Rows, since it is used directly
                // as an indexer.
                var row = _dataSource.Rows[rowIndex];

                if (_symbolsToResolve.Contains(row.SymbolId) &&
                    row.SymbolSpecification.ResolveState == ResolveState.NotStarted)
                {
                    // Dequeuing here means a later row with the same symbol in this call no longer
                    // matches, so each symbol is started once.
                    _symbolsToResolve.Remove(row.SymbolId);
                    _symbolResolver.Resolve(row.SymbolId, row.SymbolSpecification.ProposedSymbol);
                    startedSymbols.Add(row.SymbolId);
                }
            }

            if (startedSymbols.Count > 0)
            {
                // Removing from list of started those which were already completed (very fast resolution, not only synchronous scenario)
                // This is important to avoid showing the "in resolution" state for already resolved items
                foreach (var rowIndex in rowIndices)
                {
                    var row = _dataSource.Rows[rowIndex];

                    // Example: rows 3 and 5 start symbols A and B; if A's resolution finished
                    // inside Resolve, its state is no longer NotStarted, so only B is reported.
                    if (startedSymbols.Contains(row.SymbolId) &&
                        row.SymbolSpecification.ResolveState !=  ResolveState.NotStarted)
                    {
                        startedSymbols.Remove(row.SymbolId);
                    }
                }

                // Notifying about resolution start only those symbols which were actually started
                if (startedSymbols.Count > 0)
                {
                    EventsHelper.InvokeEventHandler(ResolutionStarted,this, new DataEventArgs<IEnumerable<SymbolId>>(startedSymbols));
                }
            }
        }

        /// <summary>
        /// Handlers are stored on the resolver, so subscribing here is the same as subscribing to
        /// it directly.
        /// </summary>
        public event EventHandler<EventArgs> ResolvedExpressionsProcessingCompleted
        {
            add { _symbolResolver.ResolvedExpressionsProcessingCompleted += value; }
            remove { _symbolResolver.ResolvedExpressionsProcessingCompleted -= value; }
        }
    }
}
