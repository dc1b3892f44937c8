/*
 * Turns QFormula notifications into CustomSymbolChanged events for the monitor's symbols. An
 * observer created by the study factory reports QFormula changes and deletions; for each, every
 * symbol in the symbol supervisor whose specification lists that QFormula id among its segments
 * gets an event carrying the symbol id and the text to resolve. Create must be used, since it
 * attaches the handlers after construction, and Dispose detaches them before disposing the
 * observer. SynchronizeQFormula refreshes which QFormula ids the observer follows.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.StudyManagerSupervisor;

namespace QUAREVIA.Monitor.Service.MonitorController
{
    /// <summary>
    ///     Updates symbol after QFormula changing. 
    /// </summary>
    internal sealed class QFormulaManager : IDisposable
    {
        private readonly ICustomObjectsObserver _qFormulaObserver;
        private readonly SymbolSupervisor _symbolSupervisor;

        private QFormulaManager(IStudyFactory studyFactory, SymbolSupervisor symbolSupervisor)
        {
            _symbolSupervisor = symbolSupervisor;
            // The manager owns this observer and disposes it in Dispose, while the symbol
            // supervisor is only referenced.
            _qFormulaObserver = studyFactory.CreateQFormulasObserver();
        }

        /// <summary>
        ///     Creates QFormulaManager.
        /// </summary>
        /// <param name="studyFactory">An object, which isolates creation of study-related components.</param>
        public static QFormulaManager Create(IStudyFactory studyFactory, SymbolSupervisor symbolSupervisor)
        {
            var manager = new QFormulaManager(studyFactory, symbolSupervisor);
            manager.subscribeForQFormulaObserver();

            return manager;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            unsubscribeFromQFormulaObserver();
            _qFormulaObserver.Dispose();
        }

        /// <summary>
        ///     Occurs when a CustomSymbol has been changed.
        /// </summary>
        public event DataEventHandler<TypedPair<SymbolId, string>> CustomSymbolChanged;

        /// <summary>
        ///     Synchronize QFormula for symbols. 
        ///     This method should be called after Study or ObjectManager is Resynchronized as the Study or ObjectManager contains new system parameters and counters.
        /// </summary>
        public void SynchronizeQFormula()
        {
            // The ids are taken from the supervisor's current symbols, so the watched set follows
            // symbol changes only when this is called again.
            IEnumerable<Guid> qformulaIds = DioComponentsProvider.GetQFormulaIds(_symbolSupervisor);

            _qFormulaObserver.SynchronizeSubscribedCustomObjects(qformulaIds);
        }

        /// <summary>
        ///     Invokes on changing QFormula display format.
        /// </summary>
        public void OnQFormulaDisplayFormatChanged()
        {
            foreach (SymbolId symbolId in _symbolSupervisor.GetSymbolIds())
            {
                SymbolSpecification specification = _symbolSupervisor.GetSymbolSpecification(symbolId);
                // Any symbol with at least one QFormula segment is re-raised with its
                // ProposedSymbol, whatever its resolve state.
                if (specification.QFormulaSegmentsIds.Count > 0)
                {
                    raiseCustomSymbolChanged(symbolId, specification.ProposedSymbol);
                }
            }
        }

        /// <summary>
        /// The third subscription casts the observer to IQFormulasObserver, so an observer without
        /// that interface makes Create throw an InvalidCastException.
        /// </summary>
        private void subscribeForQFormulaObserver()
        {
            _qFormulaObserver.CustomObjectDeleted += onQFormulaChanged;
            _qFormulaObserver.CustomObjectChanged += onQFormulaChanged;
            ((IQFormulasObserver)_qFormulaObserver).QFormulaChanged += onQFormulaChanged;
        }

        private void unsubscribeFromQFormulaObserver()
        {
            _qFormulaObserver.CustomObjectDeleted -= onQFormulaChanged;
            _qFormulaObserver.CustomObjectChanged -= onQFormulaChanged;
            ((IQFormulasObserver)_qFormulaObserver).QFormulaChanged -= onQFormulaChanged;
        }

        /// <summary>
        /// Handles deletions and content changes: every symbol using the QFormula id is re-raised
        /// with its ProposedSymbol, regardless of resolve state.
        /// </summary>
        private void onQFormulaChanged(object sender, DataEventArgs<Guid> e)
        {
            foreach (SymbolId symbolId in _symbolSupervisor.GetSymbolIds())
            {
                SymbolSpecification specification = _symbolSupervisor.GetSymbolSpecification(symbolId);
                if (specification.QFormulaSegmentsIds.Contains(e.Data))
                {
                    raiseCustomSymbolChanged(symbolId, specification.ProposedSymbol);
                }
            }
        }

        private void onQFormulaChanged(object sender, DataEventArgs<TypedPair<Guid, QFormulaChangeTypes>> e)
        {
            Log.Info("[QFormulaManager.onQFormulaChanged] QFormula changed. QFormulaChangeTypes: {0}.", e.Data.Second);
            // Iterates a copy, so handlers of CustomSymbolChanged can add or remove supervisor
            // symbols without breaking this loop.
            var symbols = new List<SymbolId>(_symbolSupervisor.GetSymbolIds());
            foreach (SymbolId symbolId in symbols)
            {
                SymbolSpecification specification = _symbolSupervisor.GetSymbolSpecification(symbolId);
                // Only symbols whose resolution has not started are re-raised; all others are left
                // as they are.
                if ((specification.ResolveState == ResolveState.NotStarted) && specification.QFormulaSegmentsIds.Contains(e.Data.First))
                {
                    // Example: a created QFormula on a symbol with a non-empty ExpressionQNumber
                    // resolves that number; any other change type, or an empty ExpressionQNumber,
                    // falls back to CommoditySymbol.
                    string symbolToResolve = ((e.Data.Second == QFormulaChangeTypes.QFormulaCreated) && (!string.IsNullOrEmpty(specification.ExpressionQNumber)))
                                                 ? specification.ExpressionQNumber
                                                 : specification.CommoditySymbol;
                    raiseCustomSymbolChanged(symbolId, symbolToResolve);
                }
            }
        }

        /// <summary>
        /// Packs the symbol id with the text to resolve into one DataEventArgs payload for
        /// subscribers.
        /// </summary>
        private void raiseCustomSymbolChanged(SymbolId symbolId, string symbolToResolve)
        {
            var data = new TypedPair<SymbolId, string>(symbolId, symbolToResolve);
            EventsHelper.SafeInvoke(CustomSymbolChanged, this, new DataEventArgs<TypedPair<SymbolId, string>>(data));
        }
    }
}
