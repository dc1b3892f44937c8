/*
 * Dispatches the monitor's menu and cell commands to helpers, hooks a few base-class events to
 * refresh the title, enablements and model view, and adds symbols and columns to the portfolio
 * grid. A command arrives with one or more context objects: single-target commands read only the
 * first, while multi-target ones get the whole sequence. Adding a column creates a label, trading
 * or user-value entity while data-layout notifications are suspended. After resuming them, it
 * finds each new grid column in the data source by its entity id, applies the stored visual
 * parameters and custom name, and fixes the column order. Adding symbols registers each new id
 * with several controllers, runs one data-layout change, and then may resolve the symbols and
 * updates the title.
 */
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.PortfolioContract;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Cdp;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Framework.Service.TradingContextManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.StudyEngineContract.AnalysisRequest;
using QUAREVIA.Market.Service.StudyEngineContract.StudyLayout;
using QUAREVIA.Market.UI.Accessories;
using QUAREVIA.Monitor.Domain.Data;
using ColumnType = QUAREVIA.Market.Service.ColumnManagerContract.Column.ColumnType;
using QUAREVIA.Monitor.Domain.Data.Cell;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.Data.TradingEntity;
using QUAREVIA.Monitor.Model.StudyManagerSupervisorContract;
using QUAREVIA.Monitor.Model.StudyManagerSupervisorContract.AnalysisRequest;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Model.TradingSupervisorContract.PortfolioSummary;
using QUAREVIA.Monitor.Service.MonitorController.CellSleeping;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.CellSleeping;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorController.SymbolResolver;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.Settings;
using QUAREVIA.Monitor.Service.Resources.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    internal sealed partial class PortfolioMonitorController
        :
            MonitorControllerBase,
            IPortfolioMonitorController
    {
        /// <summary>
        /// Handles one monitor command and returns whether it was handled. Commands not listed here
        /// go to the base class, and if the base does not handle one either, the Verify call
        /// reports it. Helpers that can act on a selection get all contexts; the rest read fields
        /// from the first context only.
        /// </summary>
        protected override bool ProcessCommand(
            MonitorCommand command,
            IEnumerable<MonitorContextData> affectedContexts)
        {
            // Both checks come before the cast below, which reads element 0 and so needs at least
            // one context.
            QUAREVIAUtils.VerifyArgumentNotNull(affectedContexts, "affectedContexts");
            QUAREVIAUtils.VerifyArgument(
                !affectedContexts.IsEmpty(),
                "Number of contexts to perform command should be greater than zero!");

            // This is a direct cast, so a context of any other type throws InvalidCastException
            // before logging. For single-target commands, any contexts after the first are
            // ignored.
            var contextData = (PortfolioMonitorContextData)affectedContexts.GetElement(0);

            Log.Info(
                "[PortfolioMonitorController.ProcessCommand] Started. Command: {0}, contextData {1}.",
                command,
                contextData);

            // Stays true for every listed case except MarketDomOrdersClick, which sets false, and
            // CellDoubleClick and default, which take their result from the call.
            bool executed = true;
            // Shared by every case that acts on the row owning the clicked cell. Each such case
            // sets it through getParentRow first.
            IPortfolioMonitorRow parentRow;

            switch (command)
            {
                case MonitorCommand.CopyToExcel:

                    // Gets the full sequence so a multi-cell or multi-row selection is copied as a
                    // whole.
                    copyToExcel(affectedContexts);
                    break;

                case MonitorCommand.RemoveSymbol:

                    removeSymbols(affectedContexts);
                    break;

                case MonitorCommand.RemoveLabel:

                    removeLabel(contextData.LabelId);
                    break;

                case MonitorCommand.RemoveUserValue:

                    removeUserValueEntity(contextData.UserValueEntityId);
                    break;

                case MonitorCommand.RemoveUserValueByDistance:

                    // The user value is found by symbol, distance and entity together, unlike
                    // RemoveUserValue above, which removes the whole entity by id.
                    removeUserValue(contextData.SymbolId, contextData.Distance.Value, contextData.UserValueEntityId);
                    break;

                case MonitorCommand.InsOnChart:

                    // The insert and replace commands share one helper; the flag decides whether
                    // the selected symbols on the chart are replaced.
                    pasteSymbols(affectedContexts, toReplaceSelected: false);
                    break;

                case MonitorCommand.ReplaceOnChart:

                    pasteSymbols(affectedContexts, toReplaceSelected: true);
                    break;

                case MonitorCommand.ConvertSymbolChartsToChartView:

                    convertSymbolChartsToChartView(affectedContexts);
                    break;

                case MonitorCommand.ConvertChartToChartView:

                    // true picks the chart branch of the shared helper and false picks the
                    // indicator branch.
                    convertChartOrIndicatorToChartView(contextData.ContextInfo, true);
                    break;

                case MonitorCommand.ConvertIndicatorToChartView:

                    convertChartOrIndicatorToChartView(contextData.ContextInfo, false);
                    break;

                case MonitorCommand.AddChart:

                    processCommandAddChartWithoutSymbolBarBuildSpecification();
                    break;

                case MonitorCommand.ModifyChart:

                    processCommandModifyChartWithoutSymbolBarBuildSpecification(contextData);
                    break;

                case MonitorCommand.InsertColumnByName:

                    // The context's Tag, converted to a string, is the name of the portfolio
                    // column to insert.
                    addPortfolio(contextData.ContextInfo.Tag.ToString());
                    break;

                case MonitorCommand.NewColumn:

                    openCreatePortfolioDialog();
                    break;

                case MonitorCommand.OpenHideColumnsDialog:

                    openHideColumnsDialog(contextData.ContextInfo);
                    break;

                case MonitorCommand.AddFilter:

                    addFilter(contextData);
                    break;

                case MonitorCommand.AddPriceAlert:
                    processCommandAddPriceAlerts(affectedContexts);
                    break;

                // The two less-than commands share one call with toUseOutputs set to true.
                case MonitorCommand.AddAlertLess:
                case MonitorCommand.AddAlertLessOrEqual:

                    processCommandAddAlerts(affectedContexts, toUseOutputs: true);
                    break;

                // The two greater-than commands use the same call and arguments as the less-than
                // pair.
                case MonitorCommand.AddAlertMore:
                case MonitorCommand.AddAlertMoreOrEqual:

                    processCommandAddAlerts(affectedContexts, toUseOutputs: true);
                    break;

                case MonitorCommand.Sorting:

                    // Re-sorts the rows by the table-setting sort, using the rows the grid
                    // currently shows.
                    _dataSourceManager.UpdateRowsOrder(
                        _portfolioMonitorControl.GridControl.GetVisibleRows(),
                        SortingType.TableSetting);
                    break;

                case MonitorCommand.CopyVisualParameters:

                    processCommandCopyVisualParameters();
                    break;

                case MonitorCommand.PasteVisualParameters:

                    processCommandPasteVisualParameters();
                    break;

                case MonitorCommand.SymbolButtonClicked:

                    processMarketButtonClick(contextData);
                    break;

                case MonitorCommand.ButtonClicked:

                    processButtonClick(contextData);
                    break;

                case MonitorCommand.RfqButtonClicked:

                    processRfqButtonClick(contextData);
                    break;

                case MonitorCommand.CancelWorkingOrder:

                    // This command always cancels with AllOrders for the clicked context.
                    processCancelWorkingOrder(contextData, OrderCancellationType.AllOrders);
                    break;

                case MonitorCommand.OrderSizeButtonClick:

                    incrementAndFormatOrderSize(contextData);
                    break;

                case MonitorCommand.RequestFractionalOrderSizePlaces:

                    requestFractionalOrderSizePlaces(contextData);
                    break;

                case MonitorCommand.OrderSizeNewValue:

                    processOrderSizeChange(contextData);
                    break;

                // The command itself is passed on so the helper can tell which of the three
                // speculation types was chosen.
                case MonitorCommand.OrderSpeculationTypeDayTradingNewValue:
                case MonitorCommand.OrderSpeculationTypeSpeculationNewValue:
                case MonitorCommand.OrderSpeculationTypeAlgorithmicTradingNewValue:

                    processOrderSpeculationTypeNewValue(command, contextData);
                    break;

                case MonitorCommand.OrderFillEffectOpenNewValue:
                case MonitorCommand.OrderFillEffectOffsetNewValue:
                case MonitorCommand.OrderFillEffectOffsetThenOpenNewValue:
                case MonitorCommand.OrderFillEffectOpenThenOffsetNewValue:
                // As with speculation types, the command tells the helper which fill-effect value
                // to apply.
                case MonitorCommand.OrderFillEffectUnspecifiedNewValue:

                    processOrderFillEffectNewValue(command, contextData);
                    break;

                case MonitorCommand.AddUserValueClicked:

                    processNewUserValue(contextData);
                    break;

                case MonitorCommand.AddDomRows:

                    // DOM rows are added under the row that owns the clicked cell, not under the
                    // cell's own row.
                    parentRow = getParentRow(contextData.ContextInfo);
                    _tradingController.AddDomRows(parentRow);
                    break;

                case MonitorCommand.RemoveDomRows:

                    parentRow = getParentRow(contextData.ContextInfo);
                    _tradingController.RemoveDomRows(parentRow);
                    break;

                case MonitorCommand.RemoveDomColumn:

                    // Child row visibility is re-applied after the trading entity is removed;
                    // addColumns does the same after it adds trading columns.
                    _tradingController.RemoveTradingEntity(contextData.TradingEntityId);
                    setChildRowsVisibility();
                    break;

                case MonitorCommand.DropDownIntradayChartButtonClicked:

                    // The five drop-down launch commands all open their view for
                    // ZallaBexDocumentId and ignore the context.
                    _viewLauncher.LaunchIntradayChartView(ZallaBexDocumentId);
                    break;

                case MonitorCommand.DropDownHistoricalChartButtonClicked:

                    _viewLauncher.LaunchHistoricalChartView(ZallaBexDocumentId);
                    break;

                case MonitorCommand.DropDownTimeSalesButtonClicked:

                    _viewLauncher.LaunchTimeAndSalesView(ZallaBexDocumentId);
                    break;

                case MonitorCommand.DropDownSnapQuoteButtonClicked:

                    _viewLauncher.LaunchSnapQuoteView(ZallaBexDocumentId);
                    break;

                case MonitorCommand.DropDownOptionStripeButtonClicked:

                    _viewLauncher.LaunchOptionsView(ZallaBexDocumentId);
                    break;

                case MonitorCommand.MarketDomOrdersClick:

                    // This command is not acted on here; the caller gets false.
                    executed = false;
                    break;

                case MonitorCommand.AdjustOrderType:

                    processAdjustOrderType();
                    break;

                case MonitorCommand.ActivateSpinEditClick:

                    processSpinEditClick(contextData);
                    break;

                case MonitorCommand.LiquidatePositionButtonClick:

                    parentRow = getParentRow(contextData.ContextInfo);
                    // Liquidation and reversal below act on the symbol of the clicked cell's
                    // parent row.
                    _tradingController.LiquidatePosition(parentRow.SymbolId);
                    break;

                case MonitorCommand.ReversePositionButtonClick:

                    parentRow = getParentRow(contextData.ContextInfo);
                    _tradingController.ReversePosition(parentRow.SymbolId);
                    break;

                case MonitorCommand.RowInOrderDeskButtonClick:

                    parentRow = getParentRow(contextData.ContextInfo);
                    // The order desk is opened by symbol name, looked up from the parent row's
                    // symbol id.
                    _viewLauncher.LaunchOrderDeskView(getSymbolName(parentRow.SymbolId));
                    break;

                case MonitorCommand.ResetCustomContractPrice:

                    processResetCustomContractPrice(contextData);
                    break;

                case MonitorCommand.SetCustomContractPrice:

                    processSetCustomContractPrice(contextData);
                    break;

                case MonitorCommand.CalculateCustomPrice:
                    processCalculateCustomPrice(contextData);
                    break;

                case MonitorCommand.CustomContractPriceEditing:

                    processCustomContractPriceEditing(contextData);
                    break;

                case MonitorCommand.GetPriceAsPlainText:

                    processGetPriceAsPlainText(contextData);
                    break;

                case MonitorCommand.VolumeCellClicked:

                    processVolumeCellClick(contextData);
                    break;

                case MonitorCommand.CellDoubleClick:

                    // Reported as executed only when tryShowStackedOrders returns true.
                    executed = tryShowStackedOrders(contextData);
                    break;

                case MonitorCommand.RenameColumn:

                    processRenameColumn(contextData);
                    break;

                case MonitorCommand.ApplyCustomIndicatorColumnName:

                    processApplyCustomIndicatorColumnName(contextData);
                    break;

                case MonitorCommand.DomButtonStateChanged:

                    _tradingController.ProcessDetailedDomButtonStateChanged(contextData.SymbolId);
                    break;

                case MonitorCommand.DomCompressionModeChanged:

                    processDomCompressionModeChanged(contextData);
                    break;

                default:

                    // The base class gets the command only after every case here has been ruled
                    // out.
                    executed = base.ProcessCommand(command, affectedContexts);
                    QUAREVIAUtils.Verify(executed, "Not supported menu command {0} is received.", command);
                    break;
            }

            Log.Info(
                "[PortfolioMonitorController.ProcessCommand] Finished. Command: {0}, isExecuted {1}.",
                command,
                executed);

            return executed;
        }

        /// <summary>
        /// The base processing runs first, and only then is the model view data refreshed from it.
        /// </summary>
        protected override void ProcessModelDataChanged()
        {
            base.ProcessModelDataChanged();

            updateModelViewData();
        }

        /// <summary>
        /// When a symbol expression resolves, its row is collapsed if the result is invalid or the
        /// symbol is not enabled for trading. The symbol is still replaced with the new
        /// specification in every case. For an invalid result, launch info is updated and the error
        /// is logged before the replacement, so launch info is updated twice on that path.
        /// </summary>
        protected override void OnExpressionResolved(SymbolSpecification symbolSpecification, SymbolResolvedEventArgs e)
        {
            IResolvedExpressionData resolvedExpressionData = e.ResolvedExpressionData;

            ExpressionDataType expressionDataType = resolvedExpressionData.ExpressionType;

            if (expressionDataType == ExpressionDataType.Invalid 
                    || 
                !symbolSpecification.IsSymbolEnabledForTrading())
            {
                collapseRow(e.SymbolId);
            }

            if (expressionDataType == ExpressionDataType.Invalid)
            {
                _launchInfoProvider.UpdateSymbol(e.SymbolId);
                Log.Error(
                    "[PortfolioMonitorController.OnExpressionResolved] Resolution error message for symbol Id \"{0}\": {1}.",
                    e.SymbolId,
                    resolvedExpressionData.ResolutionErrorMessage);
            }

            // Runs for valid and invalid results alike, so an invalid symbol still gets its
            // specification and a second launch-info update.
            ReplaceSymbol(e.SymbolId, symbolSpecification);
            _launchInfoProvider.UpdateSymbol(e.SymbolId);

            base.OnExpressionResolved(symbolSpecification, e);
        }

        /// <summary>
        /// The sleeping model and the state setter are built from the same data source as the grid,
        /// so sleeping decisions follow the rows and filters the user sees. The seconds value is
        /// passed through unchanged.
        /// </summary>
        protected override CellSleepingControllerBase CreateCellSleepingController(int invisibilitySleepingSeconds)
        {
            return new PortfolioMonitorCellSleepingController(
                new PortfolioMonitorCellSleepingModel(
                    _dataSourceManager.DataSource,
                    _dataSourceManager.FilterManager,
                    _portfolioMonitorControl),
                _dataSourceManager.DataSource.CellSleepingStateSetter,
                _resolutionSleepingManager,
                invisibilitySleepingSeconds,
                DataflowTracker);
        }

        protected override void OnMonitorControlLayoutModified()
        {
            // The title is refreshed before the base class handles the layout change.
            _titleProvider.UpdateCurrentTitleAndNotify();

            base.OnMonitorControlLayoutModified();
        }

        protected override void AddChart(Guid chartType)
        {
            base.AddChart(chartType);

            // Passes a fixed before/after pair of 0 and 1, the same shape as the counted pairs the
            // study and condition overrides below pass to their message helpers.
            displayNoStudiesOnAddingChartMessage(0, 1);
        }

        /// <summary>
        /// Counts studies before and after the base add so the message helper can tell whether a
        /// study was really added. For example, 2 before and 3 after means one was added, while 2
        /// and 2 means the add was cancelled.
        /// </summary>
        protected override void ProcessCommandAddStudyOnRoot()
        {
            int studiesCountBeforeAdding = AnalyticsController.GetStudiesCount();

            base.ProcessCommandAddStudyOnRoot();

            int studiesCountAfterAdding = AnalyticsController.GetStudiesCount();

            displayNoChartsOnAddingStudyMessage(studiesCountBeforeAdding, studiesCountAfterAdding);
        }

        /// <summary>
        /// Same before/after counting as for studies, but on the root study's conditions.
        /// </summary>
        protected override void ProcessCommandSelectConditions(MonitorContextData contextData)
        {
            int conditionsCountBeforeAdding = AnalyticsController.GetRootStudyConditionsCount();

            base.ProcessCommandSelectConditions(contextData);

            int conditionsCountAfterAdding = AnalyticsController.GetRootStudyConditionsCount();

            displayNoChartsOnAddingConditionMessage(conditionsCountBeforeAdding, conditionsCountAfterAdding);
        }

        protected override void OnEnablementChanged(object sender, EventArgs e)
        {
            // The base class reacts first, and then this controller's own enablements are updated.
            base.OnEnablementChanged(sender, e);

            updateEnablements();
        }

        /// <summary>
        /// Single-symbol wrapper over addSymbols. It returns null when nothing was added, for
        /// example when the layout refuses the batch.
        /// </summary>
        private SymbolId addSymbol(string symbol, bool needToResolve)
        {
            IList<SymbolId> symbolIds = addSymbols(new[] { symbol }, needToResolve);

            return symbolIds.Count == 0 ? null : symbolIds[0];
        }

        /// <summary>
        /// Creates one entity for each requested column and records the link between entity id and
        /// column data. Layout-change notifications stay suspended until all entities exist. After
        /// that, the matching grid columns are found, styled and ordered. Columns that are refused
        /// add nothing, so an empty list comes back if no column was added.
        /// </summary>
        private IEnumerable<IPortfolioMonitorColumn> addColumns(IEnumerable<ColumnData> columnsData)
        {
            SuspendDataLayoutChanged();

            Dictionary<EntityId, ColumnData> entityIdMap = new Dictionary<EntityId, ColumnData>();
            bool needUpdatePositionEditing = false;

            foreach (var columnData in columnsData)
            {
                EntityId entityId = null;

                switch (columnData.TypeId.ColumnType)
                {
                    case ColumnType.DataLabelColumn:

                        // The label controller is started before each label is added, even when
                        // several label columns come in one batch.
                        startLabelController();

                        entityId = _labelController.AddLabel(columnData.TypeId);
                        break;

                    case ColumnType.TradingColumn:

                        startTradingController();

                        TradingEntityType entityType = columnData.TypeId.GetColumnKey<TradingEntityType>();

                        // Columns of a trading-action type are skipped when trading actions are
                        // not enabled. A skipped column never enters the map, so it gets no grid
                        // column, visual parameters or name.
                        bool isNonSstSpreadsheetOrdererEnabled = EnablementProvider.IsOrderPlacementFromNonSstSpreadsheetEnabled();
                        if (!isTradingActionEnabled(isNonSstSpreadsheetOrdererEnabled) && isOfTradingActionType(entityType))
                        {
                            Log.Info(
                                "[PortfolioMonitorController.addColumns] {0} column can't be added due to enablement restrictions.",
                                entityType);
                            continue;
                        }

                        entityId = _tradingController.AddTradingEntity(entityType);
                        // Only records the need here, so child row visibility is re-applied once
                        // after the whole batch rather than once per column.
                        needUpdatePositionEditing = true;
                        break;

                    case ColumnType.UserValueColumn:

                        UserValueType userValueType = columnData.TypeId.GetColumnKey<UserValueType>();

                        entityId = _userValueEntityManager.AddUserValueEntity(userValueType);
                        break;

                    default:

                        QUAREVIAUtils.Verify(false, "Not supported column type {0} is provided.", columnData.TypeId.ColumnType);
                        break;
                }

                entityIdMap.Add(entityId, columnData);
            }

            // Pairs with SuspendDataLayoutChanged at the top. Passing false when nothing was added
            // tells the resume call that no layout change took place.
            bool dataLayoutAdapted = entityIdMap.Count != 0;
            ResumeDataLayoutChanged(dataLayoutAdapted);

            if (dataLayoutAdapted)
            {
                // The new columns are looked up only after notifications resume. They are found
                // through the data source by the entity ids gathered above.
                IEnumerable<IPortfolioMonitorColumn> addedColumns = getAddedColumnsAndSetVisualParameters(entityIdMap);

                if (needUpdatePositionEditing)
                {
                    setChildRowsVisibility();
                }

                // The grid order is set from the list of columns just added.
                _portfolioMonitorControl.GridControl.SetColumnsOrder(addedColumns);

                return addedColumns;
            }

            return new List<IPortfolioMonitorColumn>();
        }

        /// <summary>
        /// Yields a ColumnData for each visible label, trading or user-value column. Each one holds
        /// the type id, the non-preview visual parameters and the custom name, which are the three
        /// parts addColumns reads back. Visible columns matching none of the three filters yield
        /// nothing. Because this is an iterator, the grid is read only when the result is
        /// enumerated.
        /// </summary>
        private IEnumerable<ColumnData> getVisibleColumns()
        {
            var columns = _portfolioMonitorControl.GridControl.GetVisibleColumns();

            foreach (var column in columns)
            {
                if (column.Match(ColumnTypeFilter.LabelColumnFilter))
                {
                    // The cast relies on the filter match above; the trading and user-value
                    // branches below follow the same pattern.
                    var labelColumn = (PortfolioMonitorLabelColumn)column;

                    // The label's type id comes from the label controller, while the trading and
                    // user-value type ids are built from fields on the column itself.
                    ColumnTypeId labelTypeId = _labelController.GetLabelTypeId(labelColumn.LabelId);

                    yield return
                        new ColumnData(
                            labelTypeId,
                            column.Context.GetParameters(isPreviewMode: false),
                            labelColumn.CustomName);
                }

                if (column.Match(ColumnTypeFilter.TradingColumnFilter))
                {
                    var tradingColumn = (PortfolioMonitorTradingColumn)column;

                    ColumnTypeId tradingColumnTypeId =
                        ColumnTypeId.CreateTradingColumnId(tradingColumn.TradingEntitySpecification.TradingEntityType);

                    yield return
                        new ColumnData(
                            tradingColumnTypeId,
                            column.Context.GetParameters(isPreviewMode: false),
                            tradingColumn.CustomName);
                }

                if (column.Match(ColumnTypeFilter.UserValueColumnFilter))
                {
                    var userValueColumn = (PortfolioMonitorUserValueColumn)column;

                    ColumnTypeId colmnTypeId = ColumnTypeId.CreateUserValueColumnId(userValueColumn.UserValueType);

                    yield return
                        new ColumnData(
                            colmnTypeId,
                            column.Context.GetParameters(isPreviewMode: false),
                            userValueColumn.CustomName);
                }
            }
        }

        /// <summary>
        /// Turns an ordered sequence of entity ids into their grid columns and applies that order
        /// to the grid.
        /// </summary>
        private void setGridControlColumnsOrder<TId, TColumn>(
            IEnumerable<TId> columnIds,
            ColumnTypeFilter filter,
            MethodUtil.Func<TColumn, TId> getIdMethod)
                where TColumn : IPortfolioMonitorColumn
        {
            var columns = getOrderedColumns(columnIds, filter, getIdMethod);

            _portfolioMonitorControl.GridControl.SetColumnsOrder(columns);
        }

        /// <summary>
        /// Returns one entry per id, in the order of columnIds, each found through getColumn.
        /// </summary>
        private IEnumerable<IPortfolioMonitorColumn> getOrderedColumns<TId, TColumn>(
            IEnumerable<TId> columnIds,
            ColumnTypeFilter filter,
            MethodUtil.Func<TColumn, TId> getIdMethod) where TColumn : IPortfolioMonitorColumn
        {
            var orderedColumns = new List<IPortfolioMonitorColumn>();

            foreach (TId columnId in columnIds)
            {
                TColumn column = getColumn(columnId, filter, getIdMethod);
                orderedColumns.Add(column);
            }

            return orderedColumns;
        }

        /// <summary>
        /// Finds the first data-source column that passes the filter and whose id, taken by
        /// getIdMethod, equals columnId. For example, a LabelId with LabelColumnFilter and column
        /// =&gt; column.LabelId finds that label's column.
        /// </summary>
        private TColumn getColumn<TId, TColumn>(TId columnId, ColumnTypeFilter filter, MethodUtil.Func<TColumn, TId> getIdMethod)
            where TColumn : IPortfolioMonitorColumn
        {
            return
                _dataSourceManager.DataSource.FindColumn<TColumn>(
                    filter,
                    column => getIdMethod(column).Equals(columnId));
        }

        /// <summary>
        /// Looks up the grid column for each new entity by checking the key's runtime type:
        /// LabelId, TradingEntityId or UserValueEntityId. Stored visual parameters are applied and
        /// formatted when present, and a custom name is always set. If any parameters were applied,
        /// appearance and the visual-parameter context are refreshed once after the loop.
        /// </summary>
        private IEnumerable<IPortfolioMonitorColumn> getAddedColumnsAndSetVisualParameters(
            Dictionary<EntityId, ColumnData> entityIdMap)
        {
            var addedColumns = new List<IPortfolioMonitorColumn>();
            bool needResetColumnVisualParameters = false;

            foreach (var entityIdAndColumnDataPair in entityIdMap)
            {
                IPortfolioMonitorColumn addedColumn;

                if (entityIdAndColumnDataPair.Key is LabelId)
                {
                    addedColumn =
                        getColumn(
                            (LabelId)entityIdAndColumnDataPair.Key,
                            ColumnTypeFilter.LabelColumnFilter,
                            (PortfolioMonitorLabelColumn column) => column.LabelId);
                }
                else if (entityIdAndColumnDataPair.Key is TradingEntityId)
                {
                    addedColumn =
                        getColumn(
                            (TradingEntityId)entityIdAndColumnDataPair.Key,
                            ColumnTypeFilter.TradingColumnFilter,
                            (PortfolioMonitorTradingColumn column) => column.TradingEntityId);
                }
                else if (entityIdAndColumnDataPair.Key is UserValueEntityId)
                {
                    addedColumn =
                        getColumn(
                            (UserValueEntityId)entityIdAndColumnDataPair.Key,
                            ColumnTypeFilter.UserValueColumnFilter,
                            (PortfolioMonitorUserValueColumn column) => column.UserValueEntityId);
                }
                else
                {
                    // A key of any other type is reported by Verify and skipped, so it gets no
                    // name or position.
                    QUAREVIAUtils.Verify(
                        false,
                        "Not expected entity id is received. EntityId: {0}",
                        entityIdAndColumnDataPair.Key);
                    continue;
                }

                var columnData = entityIdAndColumnDataPair.Value;
                if (columnData.VisualParameters != null)
                {
                    // Applies the saved parameters outside preview mode, the same mode
                    // getVisibleColumns uses when reading them.
                    addedColumn.Context.Apply(columnData.VisualParameters, isPreviewMode: false);

                    _portfolioMonitorControl.ApplyBasicFormattingToColumn(addedColumn);

                    needResetColumnVisualParameters = true;
                }

                // We should apply custom column name for labels, TEs and user values because all of them are contained in common Column Setting dialog.
                _columnCustomNameManager.SetColumnName(addedColumn, columnData.CustomName);

                addedColumns.Add(addedColumn);
            }

            // The refresh happens once for the whole batch, and only if at least one column
            // brought visual parameters.
            if (needResetColumnVisualParameters)
            {
                _portfolioMonitorControl.RefreshAppearance();
                _visualParametersContextHolder.RefreshData();
            }

            return addedColumns;
        }

        /// <summary>
        /// Adds the symbols and passes the row count after the additions to activateRow. It
        /// resolves the new ids only when asked, and updates the title even when nothing was added.
        /// </summary>
        private IList<SymbolId> addSymbols(ICollection<string> symbols, bool needToResolve)
        {
            IList<SymbolId> newSymbolIds = addSymbolsIfNecessary(symbols);

            activateRow(_dataSourceManager.DataSource.Rows.Count);

            if (needToResolve)
            {
                resolveSymbols(newSymbolIds);
            }

            _titleProvider.UpdateCurrentTitleAndNotify();

            return newSymbolIds;
        }

        /// <summary>
        /// Checks capacity for the whole batch first, so the add is all-or-nothing: if the layout
        /// cannot take symbols.Count more symbols, none are added and an empty list is returned.
        /// </summary>
        private IList<SymbolId> addSymbolsIfNecessary(ICollection<string> symbols)
        {
            var addedSymbolIds = new List<SymbolId>(symbols.Count);

            if (!AnalyticsLayout.CanAddSymbols(symbols.Count))
            {
                return addedSymbolIds;
            }

            foreach (string symbol in symbols)
            {
                // The id from the symbol supervisor is the key each controller below is registered
                // with, so every one of them tracks the same symbol.
                var symbolId = SymbolSupervisor.AddInitialSymbol(symbol);

                _domDepthManager.AddSymbol(symbolId);
                _portfolioMonitorAnalyticsController.AddSymbol(symbolId);
                
                _labelController.AddSymbol(symbolId);

                _tradingController.AddSymbol(symbolId);

                addedSymbolIds.Add(symbolId);
            }

            // One data-layout change is processed after the loop instead of one per symbol.
            ProcessDataLayoutChanged();

            return addedSymbolIds;
        }
    }
}
