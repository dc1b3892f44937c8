/*
 * Handles the symbol rows of a portfolio monitor grid: pasting, typing, replacing and removing
 * symbols, sending them for resolution, and reacting to events from the resolver, the grid, the
 * trading, label and analytics controllers and the enablement provider. Typed or pasted text
 * becomes a SymbolSpecification through CreateInitial and is added or replaced. New rows are
 * placed around an anchor row by _dataSourceManager, and each symbol then goes through
 * resolveSymbolIfNeeded, which queues it on _resolutionSleepingManager unless it is already
 * Resolved. A futures or options expansion puts the id in _symbolCollectionPendingForResolveMap,
 * and onSymbolCollectionReceived later removes that entry and turns the returned collection into
 * rows. Bulk edits sit between SuspendDataLayoutChanged and ResumeDataLayoutChanged, and the
 * enablement methods push EnablementProvider flags to the sub-controllers and grid menus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.PortfolioContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorController.SymbolResolver;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    /// <summary>
    /// PortfolioMonitorController class.
    /// </summary>
    internal sealed partial class PortfolioMonitorController : MonitorControllerBase, IPortfolioMonitorController
    {
        /// <summary>
        /// Each context's Tag text is the pasted symbol. In replace mode, a context that already
        /// holds a symbol has that row replaced in place, and its id is resolved again. Every other
        /// context adds a new row. Example: three contexts in replace mode, where the first two
        /// hold symbols. Both rows are replaced, the anchor becomes the second one, pasteBefore
        /// turns false, and the third context's text is inserted after the second row.
        /// </summary>
        private void pasteSymbols(IEnumerable<MonitorContextData> affectedContexts, bool toReplaceSelected)
        {
            var symbolsToAdd = new List<SymbolId>();
            var symbolsOnPaste = new List<string>();

            // This stays true unless some row was replaced. In that case new rows go after the
            // last replaced row instead of before the anchor.
            var pasteBefore = true;
            SymbolId anchorSymbolId = null;

            SuspendDataLayoutChanged();
            foreach (MonitorContextData context in affectedContexts)
            {
                // Tag must be non-null, because its string form is used as the symbol text.
                var pasteSymbol = context.ContextInfo.Tag.ToString();

                if (toReplaceSelected && context.HasSymbolInfo)
                {
                    var initialSymbol = SymbolSpecification.CreateInitial(pasteSymbol);

                    ReplaceSymbol(context.SymbolId, initialSymbol);
                    symbolsToAdd.Add(context.SymbolId);

                    // Every replacement overwrites the anchor, so the last replaced context in
                    // enumeration order decides where new rows go.
                    anchorSymbolId = context.SymbolId;
                    pasteBefore = false;
                }
                else
                {
                    symbolsOnPaste.Add(pasteSymbol);
                    // Outside replace mode, the first context that holds a symbol becomes the
                    // anchor. In replace mode, a context with no symbol never sets it.
                    if (anchorSymbolId == null && !toReplaceSelected && context.HasSymbolInfo)
                    {
                        anchorSymbolId = context.SymbolId;
                    }
                }
            }

            // The focused row is used as the anchor only when no context supplied one. FocusedRow
            // can be null, and then the anchor stays null.
            var anchorSymbolIdRow = _portfolioMonitorControl.GridControl.FocusedCellData.FocusedRow;
            anchorSymbolId = anchorSymbolId == null && anchorSymbolIdRow != null ? anchorSymbolIdRow.SymbolId : anchorSymbolId;

            // needToResolve is true, so the replaced ids are resolved together with the newly
            // added ones.
            addAndArrangeSymbols(symbolsOnPaste, symbolsToAdd, anchorSymbolId, pasteBefore, true);
            ResumeDataLayoutChanged();

            OnHasBeenModified();

            // When nothing was focused, activateRow receives the row count read after the paste
            // has been applied.
            if (anchorSymbolIdRow == null)
            {
                activateRow(_dataSourceManager.DataSource.Rows.Count);
            }
        }

        /// <summary>
        /// Returns only the ids that addSymbolsIfNecessary really added, and only those rows are
        /// moved around the anchor. The ids in symbolsForResolve are resolved but keep their
        /// position. Drawing and layout notifications are resumed in finally, even when an add
        /// throws. Both callers in this class wrap this method in their own suspend/resume pair.
        /// </summary>
        private IList<SymbolId> addAndArrangeSymbols(ICollection<string> symbolsToAdd, IEnumerable<SymbolId> symbolsForResolve, SymbolId anchorSymbolId, bool pasteBefore, bool needToResolve)
        {
            SuspendDataLayoutChanged();
            IList<SymbolId> symbolsWereAdded;
            try
            {
                _portfolioMonitorControl.GridControl.SuspendDrawing();

                symbolsWereAdded = addSymbolsIfNecessary(symbolsToAdd);

                // The existing ids come first and the new ids are appended, which gives the order
                // in which resolveSymbols visits them.
                var symbolsWereAddedIncludingSymbolsForResolve = new List<SymbolId>(symbolsForResolve);
                symbolsWereAddedIncludingSymbolsForResolve.AddRange(symbolsWereAdded);

                // Refresh runs before ArrangeRows and updateModelViewData, so the arrangement
                // works on a data source refreshed after the additions.
                _dataSourceManager.Refresh();
                _dataSourceManager.ArrangeRows(symbolsWereAdded, anchorSymbolId, pasteBefore, false);
                updateModelViewData();

                if (needToResolve)
                {
                    resolveSymbols(symbolsWereAddedIncludingSymbolsForResolve);
                }
            }
            finally
            {
                _portfolioMonitorControl.GridControl.ResumeDrawing();
                ResumeDataLayoutChanged(false);
            }

            return symbolsWereAdded;
        }

        /// <summary>
        /// Resolves a symbol unless its specification is already Resolved. A Resolved symbol has its row
        /// collapsed and any queued or pending resolve dropped, so an older request cannot
        /// overwrite it.
        /// </summary>
        private void resolveSymbolIfNeeded(SymbolId symbolId, SymbolSpecification symbolSpecification)
        {
            // An already resolved symbol needs no new request. Its row is collapsed, and any
            // queued or pending resolve is dropped.
            if (symbolSpecification.ResolveState == ResolveState.Resolved)
            {
                collapseRow(symbolId);
                _resolutionSleepingManager.CancelResolve(symbolId);
                RemoveSymbolFromPendingResolveSymbols(symbolId);
                return;
            }

            // Taking the id out of the collection-pending map makes a later collection response
            // for it fail the Remove check in onSymbolCollectionReceived, so that response is
            // ignored.
            _symbolCollectionPendingForResolveMap.Remove(symbolId);
            _resolutionSleepingManager.EnqueueForResolve(symbolId);
        }

        /// <summary>
        /// Each id's current specification is read from SymbolSupervisor. The cell model update is
        /// posted once, after the whole loop.
        /// </summary>
        private void resolveSymbols(IEnumerable<SymbolId> symbolIds)
        {
            foreach (SymbolId symbolId in symbolIds)
            {
                resolveSymbolIfNeeded(symbolId, SymbolSupervisor.GetSymbolSpecification(symbolId));
            }

            PostUpdateCellSleepingModel();
        }

        /// <summary>
        /// Builds a new initial specification from the text and formula ids, replaces the stored
        /// one, refreshes the model and marks the monitor modified. Resolution, when requested,
        /// uses this new specification and not the old one. The title is updated last.
        /// </summary>
        private void replaceSymbol(SymbolId symbolId, string newSymbol, Guid? qFormulaId, IList<Guid> qformulaSegmentsIds, bool needToResolve)
        {
            var symbolSpecification = SymbolSpecification.CreateInitial(newSymbol, qFormulaId, qformulaSegmentsIds);
            ReplaceSymbol(symbolId, symbolSpecification);
            refreshModelStructureWithoutAppearance();
            OnHasBeenModified();

            if (needToResolve)
            {
                resolveSymbolIfNeeded(symbolId, symbolSpecification);
            }

            PostUpdateCellSleepingModel();
            _titleProvider.UpdateCurrentTitleAndNotify();
        }

        private void removeSymbols(IEnumerable<MonitorContextData> contexts)
        {
            IEnumerable<SymbolId> symbolIds = getSymbolIds(contexts);
            removeSymbols(symbolIds);
        }

        /// <summary>
        /// For each symbol, the label, trading, analytics, DOM depth and user value managers drop
        /// it before SymbolSupervisor does, and then any queued or pending resolve is cancelled.
        /// The layout change and the title update run once after the loop, even for an empty
        /// sequence.
        /// </summary>
        private void removeSymbols(IEnumerable<SymbolId> symbolIds)
        {
            foreach (SymbolId symbolId in symbolIds)
            {
                _labelController.RemoveSymbol(symbolId);
                _tradingController.RemoveSymbol(symbolId);
                _portfolioMonitorAnalyticsController.RemoveSymbol(symbolId);
                _domDepthManager.RemoveSymbol(symbolId);
                _userValueEntityManager.RemoveSymbol(symbolId);

                SymbolSupervisor.RemoveSymbol(symbolId);
                _resolutionSleepingManager.CancelResolve(symbolId);
                RemoveSymbolFromPendingResolveSymbols(symbolId);
            }

            ProcessDataLayoutChanged();
            _titleProvider.UpdateCurrentTitleAndNotify();
        }

        private void removeLabel(LabelId labelId)
        {
            // A null label id fails verification before the label controller is called.
            QUAREVIAUtils.VerifyArgumentNotNull(labelId, nameof(labelId));
            _labelController.RemoveLabel(labelId);
            ProcessDataLayoutChanged();
        }

        /// <summary>
        /// Acts only on ids that were waiting for a collection. Remove both checks for the id and
        /// consumes it, so a second response for the same id does nothing. An empty collection
        /// falls back to resolving the typed symbol as it is. Otherwise, for a collection S1, S2,
        /// S3, the typed row becomes S1, S2 and S3 are inserted after it, and all three are
        /// resolved.
        /// </summary>
        private void onSymbolCollectionReceived(object sender, SymbolCollectionReceivedEventArgs e)
        {
            if (_symbolCollectionPendingForResolveMap.Remove(e.SymbolId))
            {
                QUAREVIAUtils.Verify(e.SymbolCollection.SymbolCollectionType != SymbolCollectionType.Undefined
                    , "Symbol collection type should be defined properly.");

                var symbols = e.SymbolCollection.Symbols;
                if (symbols.Count == 0)
                {
                    resolveSymbols(new[] { e.SymbolId });
                    return;
                }

                SuspendDataLayoutChanged();

                var symbolSpecification = SymbolSpecification.CreateInitial(symbols[0]);
                ReplaceSymbol(e.SymbolId, symbolSpecification);
                // The first entry is removed from the event's own list, so the rest holds only the
                // symbols that become new rows.
                symbols.RemoveAt(0);
                addAndArrangeSymbols(symbols, new List<SymbolId> { e.SymbolId }, e.SymbolId, false, true);
                ResumeDataLayoutChanged();

                OnHasBeenModified();
            }
        }

        /// <summary>
        /// Applies the symbol's own proposed text and formula ids again. This builds a new initial
        /// specification and sends the symbol back through resolution.
        /// </summary>
        private void onExpressionRemoved(object sender, DataEventArgs<SymbolId> e)
        {
            SymbolId symbolId = e.Data;
            SymbolSpecification symbolSpecification = SymbolSupervisor.GetSymbolSpecification(symbolId);

            replaceSymbol(symbolId, symbolSpecification.ProposedSymbol, symbolSpecification.QFormulaId, symbolSpecification.QFormulaSegmentsIds, true);
        }

        private void onPortfolioMonitorControlAddDefaultChartRequested(object sender, EventArgs e)
        {
            // Existing charts are only logged as an error and do not stop the request. The chart
            // is still added whenever the layout allows it.
            if (containsCharts())
            {
                Log.Error("[PortfolioMonitorController.onPortfolioMonitorControlAddDefaultChartRequested] Default chart should be added only when there are no charts.");
            }

            if (AnalyticsLayout.CanAddChart())
            {
                _portfolioMonitorAnalyticsController.AddDefaultChart();
            }
        }

        private void onPortfolioMonitorControlAddDefaultStudyRequested(object sender, EventArgs e)
        {
            // An existing study or condition is only logged. The default study is added in every
            // case, with no layout check.
            if (containsStudiesOrConditions())
            {
                Log.Error("[PortfolioMonitorController.onPortfolioMonitorControlAddDefaultStudyRequested] Default study should be added only when there are no studies and conditions.");
            }

            _portfolioMonitorAnalyticsController.AddDefaultStudy();
        }

        /// <summary>
        /// The message appears only when the study count grew and no chart exists. Comparing
        /// GetChartIds().Count with zero is the same test as !containsCharts().
        /// </summary>
        private void displayNoChartsOnAddingStudyMessage(int studyCountBefore, int studyCountAfter)
        {
            var isStudyAdded = studyCountAfter > studyCountBefore;
            if (isStudyAdded && AnalyticsController.GetChartIds().Count == 0)
            {
                _portfolioMonitorControl.DisplayNoChartsOnAddingStudyMessage();
            }
        }

        private void displayNoChartsOnAddingConditionMessage(int conditionCountBefore, int conditionCountAfter)
        {
            var isConditionAdded = conditionCountAfter > conditionCountBefore;
            if (isConditionAdded && !containsCharts())
            {
                _portfolioMonitorControl.DisplayNoChartsOnAddingConditionMessage();
            }
        }

        private void displayNoStudiesOnAddingChartMessage(int chartCountBefore, int chartCountAfter)
        {
            var isChartAdded = chartCountAfter > chartCountBefore;
            if (isChartAdded && !containsStudiesOrConditions())
            {
                _portfolioMonitorControl.DisplayNoStudiesOnAddingChartMessage();
            }
        }

        /// <summary>
        /// Root study conditions count as studies here, so a monitor that has only conditions still
        /// counts as containing studies.
        /// </summary>
        private bool containsStudiesOrConditions()
        {
            return AnalyticsController.ContainsStudies || AnalyticsController.GetRootStudyConditionsCount() != 0;
        }

        private bool containsCharts()
        {
            return AnalyticsController.GetChartIds().Count > 0;
        }

        /// <summary>
        /// Replaces the symbol text with the custom value and keeps the current formula and segment
        /// ids.
        /// </summary>
        private void onCustomObjectManagerCustomSymbolChanged(object sender, DataEventArgs<TypedPair<SymbolId, string>> e)
        {
            var symbolId = e.Data.First;
            SymbolSpecification symbolSpecification = SymbolSupervisor.GetSymbolSpecification(symbolId);

            replaceSymbol(symbolId, e.Data.Second, symbolSpecification.QFormulaId, symbolSpecification.QFormulaSegmentsIds, true);
        }

        private void onResolvedExpressionsProcessingCompleted(object sender, EventArgs args)
        {
            refreshModelStructureWithoutAppearance();
            PostUpdateCellSleepingModel();
        }

        private void onTitleProviderTitleChanged(object sender, EventArgs e)
        {
            OnTitleChanged();
        }

        private void onLaunchInfoProviderChartChanged(object sender, EventArgs e)
        {
            OnChartChanged();
        }

        private void onLaunchInfoProviderUpdateLinkedWindow(object sender, EventArgs e)
        {
            OnUpdateLinkedWindow();
        }

        #region Control related

        /// <summary>
        /// Refreshes the grid's menu state before the menu opens. Portfolios are always reloaded.
        /// Order fill effect values are loaded only when the clicked cell belongs to a symbol and
        /// sits in an order fill effect column. The visual parameters group is marked known only
        /// when a context is selected and its parameters contain a known group.
        /// </summary>
        private void onControlPrepareMenuData(object sender, DataEventArgs<MonitorContextInfo> e)
        {
            _portfolioMonitorControl.GridControl.SetPortfolios(_portfolioManager.GetPortfolios());
            if (e.Data != null)
            {
                MonitorContextData contextData = GetContextData(e.Data);
                if (contextData.SymbolId != null && isOrderFillEffectColumn(e.Data))
                {
                    IEnumerable<OrderFillEffect> items = _tradingController.GetAvailableOrderFillEffectValues(contextData.SymbolId);
                    _portfolioMonitorControl.GridControl.SetOrderFillEffectValues(items);
                }
            }

            var canPaste = _columnManager.CanSaveToTemplate(getVisibleColumns());
            _portfolioMonitorControl.GridControl.SetCanSaveToTemplate(canPaste);

            _portfolioMonitorControl.GridControl.SetCopiedVisualParametersExist(_visualParametersManager.HasCopiedParameters);
            var selectedContext = _visualParametersContextHolder.GetSelectedMonitorContext();
            _portfolioMonitorControl.GridControl.SetVisualParametersGroupKnown(selectedContext != null
                && selectedContext.Parameters.ContainsAnyKnownGroup);
        }

        /// <summary>
        /// AddNew treats the text as one symbol, which is resolved and then registered as a pending
        /// resolve symbol. Any other expand type adds or replaces the row without resolving it and
        /// requests a futures or options collection for it. A new row with no anchor goes through
        /// addSymbol, and a new row with an anchor is inserted before the anchor row.
        /// </summary>
        private void onGridControlSymbolEntered(object sender, SymbolEnteredEventArgs e)
        {
            Log.Info("[PortfolioMonitorController.onGridControlSymbolEntered] Symbol entered. EnteredSymbol: {0}, ExpandType: {1}.", e.EnteredSymbol, e.ExpandType);

            if (!SymbolSpecification.IsSymbolValid(e.EnteredSymbol))
            {
                return;
            }

            bool needToRemoveSymbol = e.ExpandType == SymbolEnteredExpandType.AddNew;
            SymbolId symbolId;
            if (e.Row == null)
            {
                OnSymbolUpdated(e.EnteredSymbol);

                if (e.AnchorRow == null)
                {
                    symbolId = addSymbol(e.EnteredSymbol, needToRemoveSymbol);
                }
                else
                {
                    IList<SymbolId> symbolsWereAdded = addAndArrangeSymbols(new List<string> { e.EnteredSymbol }, new List<SymbolId>(), e.AnchorRow.SymbolId, true, needToRemoveSymbol);

                    // Nothing was added, for example when addSymbolsIfNecessary returns no id, so
                    // the handler stops before any resolve or collection request.
                    symbolId = symbolsWereAdded == null || symbolsWereAdded.Count == 0 ? null : symbolsWereAdded[0];
                }

                if (symbolId == null)
                {
                    return;
                }
            }
            else
            {
                // got into edit mode of the same symbol and then pressed enter, do nothing
                symbolId = e.Row.SymbolId;

                // InvariantCulture comparison is case-sensitive, so retyping the same symbol in
                // another case counts as a change and replaces the row.
                var isSameProposedSymbol = string.Equals(e.Row.SymbolSpecification.ProposedSymbol, e.EnteredSymbol, StringComparison.InvariantCulture);
                var resolveStateIsFailed = e.Row.SymbolSpecification.ResolveState == ResolveState.Unresolved;
                // The row is left untouched only for AddNew with identical text on a row that is
                // not Unresolved. The pending-resolve registration below still runs in that case.
                if (!isSameProposedSymbol || resolveStateIsFailed || !needToRemoveSymbol)
                {
                    OnSymbolUpdated(e.EnteredSymbol);
                    replaceSymbol(symbolId, e.EnteredSymbol, null, null, needToRemoveSymbol);
                }
            }

            // The collection path marks the row in progress, records the id as waiting, and asks
            // the resolver for the collection. Any non-AddNew type other than Futures requests
            // Options.
            if (!needToRemoveSymbol)
            {
                _symbolCollectionPendingForResolveMap.Add(symbolId);
                SymbolSupervisor.SwitchToInProgressState(symbolId);
                SymbolResolver.ResolveCollection(symbolId, e.EnteredSymbol,
                    e.ExpandType == SymbolEnteredExpandType.Futures ? SymbolCollectionType.Futures : SymbolCollectionType.Options);
                refreshModelStructureWithoutAppearance();
            }
            else
            {
                AddSymbolToPendingResolveSymbols(symbolId);
            }
        }

        private void onGridControlSortingTypeChanged(object sender, DataEventArgs<IEnumerable<IPortfolioMonitorRow>> e)
        {
            updateRowsOrderAndSortingMode(e.Data);
        }

        private void updateRowsOrderAndSortingMode(IEnumerable<IPortfolioMonitorRow> rows)
        {
            _dataSourceManager.UpdateRowsOrderAndSortingMode(_portfolioMonitorControl.GridControl.SortingData, rows);
        }

        private void onGridControlDragDropRowsCompleted(object sender, DragDropPortfolioMonitorRowsEventArgs e)
        {
            // The dragged rows keep their given order and are placed before the anchor row. A
            // missing anchor row passes a null anchor.
            var draggedRows = new List<IPortfolioMonitorRow>(e.DraggedRows);
            List<SymbolId> symbolIds = draggedRows.ConvertAll(row => row.SymbolId);
            SymbolId anchorSymbolId = e.AnchorRow?.SymbolId;

            _dataSourceManager.ArrangeRows(symbolIds, anchorSymbolId, true, true);
        }

        private void onGridControlRowStateButtonClicked(object sender, DataEventArgs<IPortfolioMonitorRow> e)
        {
            _tradingController.ChangeRowCollapsedExpandedState(e.Data);
        }

        #endregion

        #region Analytics

        /// <summary>
        /// Reads the analytics flag, logs it, and applies the same value to the analytics
        /// controller and to the visibility of the analytics menu items.
        /// </summary>
        private void updateAnalyticsInMonitorEnablement()
        {
            bool isAnalyticsEnablementEnabled = EnablementProvider.IsAnalyticsInMonitorEnabled();
            Log.Info("[PortfolioMonitorController.updateAnalyticsInMonitorEnablement] Enablement updated: {0}.", isAnalyticsEnablementEnabled);

            _portfolioMonitorAnalyticsController.IsAnalyticsEnabled = isAnalyticsEnablementEnabled;
            _portfolioMonitorControl.GridControl.SetAnalyticsMenuItemsVisibility(isAnalyticsEnablementEnabled);
        }

        #endregion

        #region Labels

        /// <summary>
        /// Labels follow the same pattern: the provider flag drives both the label controller and
        /// the label menu items.
        /// </summary>
        private void updateLabelInMonitorEnablement()
        {
            bool isLabelEnablementEnabled = EnablementProvider.IsLabelInMonitorEnabled();
            Log.Info("[PortfolioMonitorController.updateLabelInMonitorEnablement] Enablement updated: {0}.", isLabelEnablementEnabled);

            _labelController.SetLabelsEnablement(isLabelEnablementEnabled);
            _portfolioMonitorControl.GridControl.SetLabelMenuItemsVisibility(isLabelEnablementEnabled);
        }

        #endregion

        #region Trading

        /// <summary>
        /// The trading flag goes to the trading controller and the title provider. It also decides
        /// whether child rows can be shown.
        /// </summary>
        private void updateTradingInMonitorEnablement()
        {
            bool isTradingEnablementEnabled = EnablementProvider.IsTradingInMonitorEnabled();
            Log.Info("[PortfolioMonitorController.updateTradingInMonitorEnablement] Enablement updated: {0}.", isTradingEnablementEnabled);

            _tradingController.OnTradingEnablementChanged(isTradingEnablementEnabled);
            _titleProvider.SetTradingEnablement(isTradingEnablementEnabled);
            setChildRowsVisibility(isTradingEnablementEnabled);
        }

        private void updateOrderPlacementFromNonSstSpreadsheetEnablement()
        {
            bool isOrderPlacementFromNonSstSpreadsheetEnablementEnabled = EnablementProvider.IsOrderPlacementFromNonSstSpreadsheetEnabled();
            Log.Info("[PortfolioMonitorController.updateOrderPlacementFromNonSstSpreadsheetEnablement] Enablement updated: {0}.", isOrderPlacementFromNonSstSpreadsheetEnablementEnabled);

            // When placement is no longer allowed and trading has started, every working-order and
            // default-button entity is removed. ToList takes a snapshot of the matching ids before
            // any removal, and the model is then refreshed once.
            if (_tradingController.IsStarted && !isTradingActionEnabled(isOrderPlacementFromNonSstSpreadsheetEnablementEnabled))
            {
                foreach (var id in _tradingController.GetTradingEntityIds().Where(id => isOfTradingActionType(_tradingController.GetTradingEntitySpecification(id).TradingEntityType)).ToList())
                {
                    _tradingController.RemoveTradingEntity(id);
                }

                refreshModelStructureWithoutAppearance();
            }

            _tradingController.OnOrderPlacementEnablementChanged(isTradingActionEnabled(isOrderPlacementFromNonSstSpreadsheetEnablementEnabled));
            _portfolioMonitorControl.GridControl.SetTradingMenuItemsVisibility(isTradingActionEnabled(isOrderPlacementFromNonSstSpreadsheetEnablementEnabled));
        }

        private void updateOrderModificationFromNonSstSpreadsheetEnablement()
        {
            bool isOrderModificationFromNonSstSpreadsheetEnablementEnabled = EnablementProvider.IsOrderModificationFromNonSstSpreadsheetEnabled();
            Log.Info("[PortfolioMonitorController.updateOrderModificationFromNonSstSpreadsheetEnablement] Enablement updated: {0}.", isOrderModificationFromNonSstSpreadsheetEnablementEnabled);

            bool isOrderModificationEnabled = isTradingActionEnabled(isOrderModificationFromNonSstSpreadsheetEnablementEnabled);
            // Custom price cells become editable only when order modification is allowed and the
            // branding allows custom prices.
            _portfolioMonitorControl.GridControl.IsCustomPriceCellEditingAllowed =
                isOrderModificationEnabled && BrandingHelper.Instance.IsCustomPriceInSpreadsheetTraderAllowed;

            _tradingController.OnOrderModificationEnablementChanged(isOrderModificationEnabled);
        }

        private void updateOrderCancellationFromNonSstSpreadsheetEnablement()
        {
            bool isOrderCancellationFromNonSstSpreadsheetEnablementEnabled = EnablementProvider.IsOrderCancellationFromNonSstSpreadsheetEnabled();
            Log.Info("[PortfolioMonitorController.updateOrderCancellationFromNonSstSpreadsheetEnablement] Enablement updated: {0}.", isOrderCancellationFromNonSstSpreadsheetEnablementEnabled);

            bool isOrderCancellationEnabled = isTradingActionEnabled(isOrderCancellationFromNonSstSpreadsheetEnablementEnabled);
            _tradingController.OnOrderCancellationEnablementChanged(isOrderCancellationEnabled);
        }

        /// <summary>
        /// For a spreadsheet trader every trading action is allowed, whatever the flag says.
        /// Otherwise the flag decides.
        /// </summary>
        private bool isTradingActionEnabled(bool isTradingActionFromNonSstSpreadSheetsEnabled)
        {
            return _isSpreadsheetTrader || isTradingActionFromNonSstSpreadSheetsEnabled;
        }

        /// <summary>
        /// True only for the nine listed types: four working-order kinds, four default buy or sell
        /// buttons and the left-right button.
        /// </summary>
        private static bool isOfTradingActionType(QUAREVIA.Market.Service.ColumnManagerContract.Column.TradingEntityType tradingEntityType)
        {
            return tradingEntityType == QUAREVIA.Market.Service.ColumnManagerContract.Column.TradingEntityType.WorkingBuyOrders ||
                   tradingEntityType == QUAREVIA.Market.Service.ColumnManagerContract.Column.TradingEntityType.WorkingBidOrders ||
                   tradingEntityType == QUAREVIA.Market.Service.ColumnManagerContract.Column.TradingEntityType.WorkingSellOrders ||
                   tradingEntityType == QUAREVIA.Market.Service.ColumnManagerContract.Column.TradingEntityType.WorkingOffOrders ||
                   tradingEntityType == QUAREVIA.Market.Service.ColumnManagerContract.Column.TradingEntityType.TradingDefaultBuyButton ||
                   tradingEntityType == QUAREVIA.Market.Service.ColumnManagerContract.Column.TradingEntityType.TradingDefaultSellButton ||
                   tradingEntityType == QUAREVIA.Market.Service.ColumnManagerContract.Column.TradingEntityType.TradingDefaultBracketBuyButton ||
                   tradingEntityType == QUAREVIA.Market.Service.ColumnManagerContract.Column.TradingEntityType.TradingDefaultBracketSellButton ||
                   tradingEntityType == QUAREVIA.Market.Service.ColumnManagerContract.Column.TradingEntityType.TradingLeftRightButton;
        }

        private void setChildRowsVisibility()
        {
            bool isTradingEnabled = EnablementProvider.IsTradingInMonitorEnabled();
            setChildRowsVisibility(isTradingEnabled);
        }

        private void setChildRowsVisibility(bool isTradingEnabled)
        {
            // Child rows are shown only when trading is enabled and at least one of the five
            // listed column types is present.
            var canShow = isTradingEnabled && hasChildRowsRelatedColumn();
            _portfolioMonitorControl.GridControl.SetChildRowsVisibility(canShow);
        }

        private bool hasChildRowsRelatedColumn()
        {
            return hasColumnOfType(ColumnTypeFilter.WorkingOrdersColumnFilter)
                   || hasColumnOfType(ColumnTypeFilter.TradingDefaultOrderButtonColumnFilter)
                   || hasColumnOfType(ColumnTypeFilter.PriceColumnFilter)
                   || hasColumnOfType(ColumnTypeFilter.VolumeColumnFilter)
                   || hasColumnOfType(ColumnTypeFilter.OrderPlaceInQueueColumnFilter);
        }

        /// <summary>
        /// Does nothing until the trading controller has started. The ParentRow null filter picks
        /// the top-level row of the symbol rather than one of its child rows.
        /// </summary>
        private void collapseRow(SymbolId symbolId)
        {
            if (!_tradingController.IsStarted)
            {
                return;
            }

            var symbolRow = _dataSourceManager.DataSource.FindRow(
                r => r.SymbolId == symbolId && r.ParentRow == null);

            _tradingController.CollapseRow(symbolRow);
        }

        #endregion

        #region Label

        private void onLabelSpecificationCollectionChanged(object sender, EventArgs e)
        {
            refreshModelStructureWithoutAppearance();
        }

        #endregion

        #region Trading

        private void onTradingControllerDataLayoutChanged(object sender, EventArgs e)
        {
            ProcessDataLayoutChanged();
        }

        private void onTradingControllerModelDataChanged(object sender, EventArgs e)
        {
            refreshModelStructureWithoutAppearance();
        }

        private void onDetailedDomViewAvailabilityChanged(object sender, EventArgs e)
        {
            // The DOM view button follows the trading controller's IsDomViewAvailable each time
            // availability changes.
            _portfolioMonitorControl.GridControl.SetDetailedDomViewButtonVisibility(_tradingController.IsDomViewAvailable);
        }

        #endregion
    }
}
