/*
 * Builds, refreshes and persists the portfolio monitor controller's state. initialize connects
 * grid, trading, title, launch, filtering, resolution, label and symbol-resolver events to
 * handlers, then applies enablements. refreshModelStructureWithoutAppearance rebuilds the
 * data-source structure while drawing is suspended, and only records the request while
 * _refreshSuspendCount is positive. serializeRecentVersion writes the base state and then
 * sub-components in a fixed order that deserializeVersion5 reads back; older versions go through
 * deserializeFacade, which peeks a version byte to pick a layout. The remaining helpers turn
 * context-menu row and column indexes into rows, columns and symbol ids, and launch chart-view
 * conversions after confirming large counts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.ComponentsContract.IO;
using QUAREVIA.Framework.Core.PortfolioContract;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Core.TimeContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.Measurements;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Bindings;
using QUAREVIA.Framework.Domain.DataContract.Measurements;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.AoObjectsFactoryContract;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using QUAREVIA.Framework.Service.RtdLinkBuilderContract;
using QUAREVIA.Framework.Service.TradingContextManagerContract;
using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Framework.UI.DirectX;
using QUAREVIA.Framework.UI.SymbolEntryIC.QUAREVIACtrlProk;
using QUAREVIA.Framework.UI.SymbolEntryIC.Data;
using QUAREVIA.Framework.UI.SymbolEntryIC.Data.ExchangeData;
using QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest;
using QUAREVIA.Market.Domain.Data.ExchangeData;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.LabelComponents.Supervisors;
using QUAREVIA.Market.Service.LabelComponents.Supervisors.Titles;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract.Data;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.Service.TradingComponentsContract.DepthOfMarket;
using QUAREVIA.Market.Service.TradingComponentsContract.DepthOfMarket.PendingTeds;
using QUAREVIA.Market.Service.TradingComponentsContract.DisplayRow;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingTimeSales;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.UI.Accessories.Analytics;
using QUAREVIA.Market.UI.Accessories.Analytics.Data;
using QUAREVIA.Market.UI.Accessories.Analytics.ExceptionManager;
using QUAREVIA.Market.UI.Accessories.Collections;
using QUAREVIA.Market.UI.StudyEngineUtility;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Enablements;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Domain.Data.PortfolioMonitor.Portfolios;
using QUAREVIA.Monitor.Domain.Data.PortfolioMonitor.VisualParameters;
using QUAREVIA.Monitor.Model.LabelSupervisor;
using QUAREVIA.Monitor.Model.StudyManagerSupervisor;
using QUAREVIA.Monitor.Service.Components.ExpressionResolutionManager;
using QUAREVIA.Monitor.Service.Components.SharedConfiguration.PortfolioMonitor;
using QUAREVIA.Monitor.Service.Components.Utility.Filtering.Data;
using QUAREVIA.Monitor.Service.Components.Utility.PortfolioMonitor;
using QUAREVIA.Monitor.Service.Components.Utility.PortfolioMonitor.Sorting;
using QUAREVIA.Monitor.Service.Components.Utility.SpreadsheetBulkTrading;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.Controls.Trading;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.PortfolioManager;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ColumnsVisibility;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ModalDialog;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.VisualParameters;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.VisualParameters.VisualParametersEditor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.Properties;
using QUAREVIA.Monitor.Service.MonitorControllerContract.SymbolResolver;
using QUAREVIA.Monitor.Service.MonitorControllerContract.Trading;
using QUAREVIA.Monitor.Service.MonitorControllerContract.Trading.DepthOfMarket;
using QUAREVIA.Monitor.Service.MonitorControllerContract.Trading.OrderTicket;
using QUAREVIA.Monitor.Service.MonitorControllerContract.Trading.TimeSales;
using QUAREVIA.Monitor.Service.MonitorControllerContract.Trading.TradingToolbar;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    internal sealed partial class PortfolioMonitorController : MonitorControllerBase, IPortfolioMonitorController
    {
        /// <summary>
        /// The base Initialize runs first. The control then receives the data source and tooltip
        /// manager, and the trading controller is initialized against the same data source manager.
        /// Event handlers are attached only after that, and enablements are applied last.
        /// </summary>
        private void initialize(IOrderGraphics orderGraphics, IDataflowTracker dataflowTracker, IDirectXEngineManager directXEngineManager, ISymbolAutosuggestProvider symbolAutosuggestProvider)
        {
            Initialize();

            // The tooltip manager is built here from the trading controller and order graphics,
            // and is handed only to the control.
            var orderTooltipManager = new OrderTooltipManager(_tradingController, orderGraphics);

            _portfolioMonitorControl.Initialize(_dataSourceManager.DataSource, _visualParametersMetadataProvider,
                orderTooltipManager, _tradingController.VisualTradingNotificationsManager, _addedColumnNotificationsManager, dataflowTracker, directXEngineManager, symbolAutosuggestProvider,
                orderGraphics);
            _tradingController.Initialize(_visualParametersContextHolder, _dataSourceManager);

            // The layout items calculator is registered with the performance notifier before the
            // first rows ordering below.
            _monitorPerformanceNotifier.Register(_layoutItemsCalculator);
            // The initial rows order is set before any grid event below is subscribed.
            updateRowsOrderAndSortingMode(null);

            _tradingController.AccountUpdated += onTradingControllerAccountUpdated;
            _tradingController.DataLayoutChanged += onTradingControllerDataLayoutChanged;
            _tradingController.ModelDataChanged += onTradingControllerModelDataChanged;

            _tradingController.DetailedDomViewAvailabilityChanged += onDetailedDomViewAvailabilityChanged;
            _titleProvider.TitleChanged += onTitleProviderTitleChanged;
            _launchInfoProvider.UpdateLinkedWindow += onLaunchInfoProviderUpdateLinkedWindow;
            _launchInfoProvider.ChartChanged += onLaunchInfoProviderChartChanged;

            _portfolioMonitorControl.GridControl.PrepareMenuData += onControlPrepareMenuData;
            _portfolioMonitorControl.GridControl.SymbolEntered += onGridControlSymbolEntered;
            _portfolioMonitorControl.GridControl.DragDropRowsCompleted += onGridControlDragDropRowsCompleted;
            _portfolioMonitorControl.GridControl.SortingTypeChanged += onGridControlSortingTypeChanged;
            _portfolioMonitorControl.GridControl.RowStateButtonClicked += onGridControlRowStateButtonClicked;
            _portfolioMonitorControl.AddDefaultChartRequested += onPortfolioMonitorControlAddDefaultChartRequested;
            _portfolioMonitorControl.AddDefaultStudyRequested += onPortfolioMonitorControlAddDefaultStudyRequested;
            // This is a static event, so this controller stays reachable from QFormulaManager for
            // as long as the handler stays attached.
            QFormulaManager.CustomSymbolChanged += onCustomObjectManagerCustomSymbolChanged;

            // updateEnablements ends with a full structure refresh, so the model is rebuilt once
            // here. The menu visibility lines that follow use the enablement provider's current
            // answers.
            updateEnablements();
            _portfolioMonitorControl.GridControl.SetAnalyticsMenuItemsVisibility(EnablementProvider.IsAnalyticsInMonitorEnabled());
            _portfolioMonitorControl.GridControl.SetLabelMenuItemsVisibility(EnablementProvider.IsLabelInMonitorEnabled());

            _filteringParametersContextHolder.HasBeenModified += onFilteringParametersContextHolderHasBeenModified;
            _resolutionSleepingManager.ResolutionStarted += onResolutionSleepingManagerResolutionStarted;
            _resolutionSleepingManager.ResolvedExpressionsProcessingCompleted += onResolvedExpressionsProcessingCompleted;

            _labelController.LabelSpecificationCollectionChanged += onLabelSpecificationCollectionChanged;

            SymbolResolver.SymbolCollectionReceived += onSymbolCollectionReceived;
            SymbolResolver.ExpressionRemoved += onExpressionRemoved;

            // This sets the starting state; later changes arrive through
            // DetailedDomViewAvailabilityChanged, subscribed above.
            _portfolioMonitorControl.GridControl.SetDetailedDomViewButtonVisibility(_tradingController.IsDomViewAvailable);
        }

        /// <summary>
        /// Each update call refreshes one feature flag. The trading controller is told about the
        /// change only after all six flags are updated, and the structure refresh runs last so it
        /// sees the full set.
        /// </summary>
        private void updateEnablements()
        {
            updateAnalyticsInMonitorEnablement();
            updateLabelInMonitorEnablement();
            updateTradingInMonitorEnablement();
            updateOrderPlacementFromNonSstSpreadsheetEnablement();
            updateOrderModificationFromNonSstSpreadsheetEnablement();
            updateOrderCancellationFromNonSstSpreadsheetEnablement();
            _tradingController.OnEnablementChanged();
            refreshModelStructureWithoutAppearance();
        }

        /// <summary>
        /// Reads the metrics switch from the INI file with the default "False". A read that throws
        /// InvalidOperationException is logged and the parse step decides the result; other
        /// exception types propagate to the caller.
        /// </summary>
        private bool isMetricsCollectionEnabled()
        {
            string metricsCollectionStr = string.Empty;

            try
            {
                metricsCollectionStr = _iniFile.GetValue(
                    MONITOR_INI_SECTION_NAME,
                    METRICS_COLLECTION_INI_PARAMETER_NAME,
                    "False");
            }
            catch (InvalidOperationException ex)
            {
                Log.Warn(
                    "[PortfolioMonitorController.isMetricsCollectionEnabled] " +
                    "Ini file read error. Section: {0}, key: {1}. {2}.",
                    MONITOR_INI_SECTION_NAME,
                    METRICS_COLLECTION_INI_PARAMETER_NAME,
                    ex);
            }

            bool metricsCollectionEnabled;

            // bool.TryParse accepts "True" or "False" in any letter case, with surrounding
            // whitespace allowed. A value such as "1" or "yes" fails, is logged, and yields false.
            if (!bool.TryParse(
                    metricsCollectionStr,
                    out metricsCollectionEnabled))
            {
                Log.Warn(
                    "[PortfolioMonitorController.isMetricsCollectionEnabled] " +
                    "cannot parse bool from \"{0}\".",
                    metricsCollectionStr);

                return false;
            }

            return metricsCollectionEnabled;
        }

        /// <summary>
        /// Start is skipped when the label controller already reports IsStarted.
        /// </summary>
        private void startLabelController()
        {
            if (!_labelController.IsStarted)
            {
                _labelController.Start();
            }
        }

        /// <summary>
        /// Start is skipped when the trading controller already reports IsStarted.
        /// </summary>
        private void startTradingController()
        {
            if (!_tradingController.IsStarted)
            {
                _tradingController.Start();
            }
        }

        /// <summary>
        /// Every symbol in the event is marked in progress first, and then a single structure
        /// refresh runs, instead of one refresh per symbol.
        /// </summary>
        private void onResolutionSleepingManagerResolutionStarted(object sender, DataEventArgs<IEnumerable<SymbolId>> e)
        {
            foreach (var symbolId in e.Data)
            {
                SymbolSupervisor.SwitchToInProgressState(symbolId);
            }
            refreshModelStructureWithoutAppearance();
        }

        private void refreshModelStructureWithoutAppearance()
        {
            // While refreshes are suspended, the request is only recorded in
            // _isRefreshAfterResumeRequired. The warning with its stack trace is logged only while
            // that flag is still false, so repeated attempts log once.
            if (_refreshSuspendCount > 0)
            {
                if (!_isRefreshAfterResumeRequired)
                {
                    _isRefreshAfterResumeRequired = true;

                    Log.Warn(
                        "[PortfolioMonitorController.refreshModelStructureWithoutAppearance] There was an attempt to " +
                        "refresh while suspended:" + Environment.NewLine + Environment.StackTrace);
                }

                return;
            }

            Log.Info("[PortfolioMonitorController.refreshModelStructureWithoutAppearance] Started.");

            try
            {
                // Drawing is suspended and focus saved before the structure changes. The finally
                // block restores both even if a step throws, so the grid does not stay frozen.
                _portfolioMonitorControl.GridControl.SuspendDrawing();
                _portfolioMonitorControl.GridControl.PersistFocusData();

                // Visible rows are captured before Refresh, so any reordering below uses the rows
                // as they were shown before the columns changed.
                var visibleRows = _portfolioMonitorControl.GridControl.GetVisibleRows();

                // Refresh returns the columns it removed, which drive the sorting check on the
                // next step.
                var removedColumns = _dataSourceManager.Refresh();

                updateRowsOrderIfColumnWasRemoved(visibleRows, removedColumns);

                // Filtering structure is refreshed before updateModelViewData pushes data to the
                // control. Visual parameters are refreshed afterwards, including the context of
                // their open dialog.
                _filteringParametersContextHolder.RefreshModelStructure();
                updateModelViewData();
                _visualParametersContextHolder.RefreshModelStructure();
                _visualParametersContextHolder.RefreshContextInDialog();
            }
            finally
            {
                _portfolioMonitorControl.GridControl.RestoreFocusData();
                _portfolioMonitorControl.GridControl.ResumeDrawing();
            }

            Log.Info("[PortfolioMonitorController.refreshModelStructureWithoutAppearance] Finished.");
        }

        /// <summary>
        /// If any removed column is the sorted one, the current visible order is frozen as a manual
        /// sort. The loop stops at the first match because one reorder is enough. Example: with
        /// removed columns A and B and B sorted, there is one UpdateRowsOrder call with ManualSort.
        /// </summary>
        private void updateRowsOrderIfColumnWasRemoved(
            IEnumerable<IPortfolioMonitorRow> visibleRows,
            IEnumerable<IPortfolioMonitorColumn> removedColumns)
        {
            foreach (var column in removedColumns)
            {
                if (_portfolioMonitorControl.GridControl.IsColumnSorted(column.UniqueName))
                {
                    _dataSourceManager.UpdateRowsOrder(visibleRows, SortingType.ManualSort);
                    break;
                }
            }
        }

        /// <summary>
        /// The conversion count is charts times resolved symbols. For example, 3 charts and 20
        /// symbols give 60 chart views, which are checked against
        /// CONFIRMATION_LIMIT_OF_CHART_VIEWS.
        /// </summary>
        private void convertSymbolChartsToChartView(IEnumerable<MonitorContextData> contexts)
        {
            var chartIds = AnalyticsController.GetChartIds();
            var symbolIds = getResolvedSymbolIds(contexts);

            if (confirmConversion(chartIds.Count * symbolIds.Count))
            {
                _portfolioMonitorAnalyticsController.LaunchChartViewForChart(symbolIds, chartIds);
            }
        }

        /// <summary>
        /// The HashSet removes duplicate ids when several contexts point at the same symbol, and
        /// contexts without symbol info are skipped. HashSet enumeration order is unspecified.
        /// </summary>
        private static IEnumerable<SymbolId> getSymbolIds(IEnumerable<MonitorContextData> contexts)
        {
            var symbolIds = new HashSet<SymbolId>();

            foreach (var context in contexts)
            {
                if (context.HasSymbolInfo)
                {
                    symbolIds.Add(context.SymbolId);
                }
            }

            return symbolIds;
        }

        /// <summary>
        /// Only symbols whose specification is Resolved are kept; others are dropped without
        /// notice.
        /// </summary>
        private IList<SymbolId> getResolvedSymbolIds(IEnumerable<MonitorContextData> contexts)
        {
            var symbolIds = new List<SymbolId>();

            foreach (var symbolId in getSymbolIds(contexts))
            {
                if (SymbolSupervisor.GetSymbolSpecification(symbolId).ResolveState == ResolveState.Resolved)
                {
                    symbolIds.Add(symbolId);
                }
            }

            return symbolIds;
        }

        /// <summary>
        /// There are three cases. A click on a child band launches the study on the clicked
        /// column's chart only, and forChart is then ignored. forChart launches that one chart.
        /// Otherwise the study is launched on every chart. With 10 visible resolved symbols and 4
        /// charts, the last case counts 40 views and the others count 10.
        /// </summary>
        private void convertChartOrIndicatorToChartView(MonitorContextInfo contextInfo, bool forChart)
        {
            // getIndicatorColumn verifies the column type, so the context must point at an
            // indicator column.
            var indicatorColumn = getIndicatorColumn(contextInfo);

            var monitorDataSymbolIds = getVisibleAndResolvedSymbolIds();
            var allChartIds = AnalyticsController.GetChartIds();
            var singleChartIds = new[] {indicatorColumn.ChartId};

            var isChildBandClicked = this.isChildBandClicked(contextInfo);

            // Only the study-on-all-charts case multiplies the count by the number of charts.
            var chartViewCount = !forChart && !isChildBandClicked
                ? monitorDataSymbolIds.Count * allChartIds.Count
                : monitorDataSymbolIds.Count;

            if (confirmConversion(chartViewCount))
            {
                if (isChildBandClicked)
                {
                    _portfolioMonitorAnalyticsController.LaunchChartViewForStudy(
                        monitorDataSymbolIds,
                        singleChartIds,
                        indicatorColumn.StudyPositionInTree);

                    return;
                }

                if (forChart)
                {
                    _portfolioMonitorAnalyticsController.LaunchChartViewForChart(monitorDataSymbolIds, singleChartIds);
                }
                else
                {
                    _portfolioMonitorAnalyticsController.LaunchChartViewForStudy(
                        monitorDataSymbolIds,
                        allChartIds,
                        indicatorColumn.StudyPositionInTree);
                }
            }
        }

        /// <summary>
        /// A context without a resolvable column fails verification before any filter is added. The
        /// watch list panel is expanded afterwards so the new filter can be seen.
        /// </summary>
        private void addFilter(MonitorContextData contextData)
        {
            var column = getColumn(contextData.ContextInfo);
            QUAREVIAUtils.VerifyNotNull(column, "Column is not found to add filter for.");
            _filteringParametersContextHolder.AddFilter(column);
            _portfolioMonitorControl.ExpandWatchListPanel();
        }

        private void openHideColumnsDialog(MonitorContextInfo contextInfo)
        {
            var isChildBandClicked = this.isChildBandClicked(contextInfo);

            // This is an XOR. It is true when grouping is ParentStudy and a parent band was
            // clicked, or when grouping is not ParentStudy and a child band was clicked.
            var isUpperMostColumnLevelHidden =
                (_portfolioMonitorControl.GridControl.GroupStyle == ColumnGroupStyle.ParentStudy) != isChildBandClicked;

            var withIndicatorColumns = _portfolioMonitorControl.GridControl.GroupStyle == ColumnGroupStyle.ParentStudy;

            // An indicator column is passed only for a child band click; otherwise the dialog
            // receives null.
            var indicatorColumn = isChildBandClicked ? getIndicatorColumn(contextInfo) : null;
            var dialogInstance = _portfolioMonitorControl.CreateHideColumnsDialog();
            var hideColumnsDialogController = new HideColumnsDialogController(
                _dataSourceManager,
                _portfolioMonitorControl,
                _monitorPerformanceNotifier,
                SymbolSupervisor,
                _controlDialogs,
                dialogInstance);

            // Nothing changes unless the dialog reports a change. In that case the visible order
            // is frozen as a manual sort, data is pushed to the view, and the modification is
            // reported.
            if (hideColumnsDialogController.ShowHideColumnsDialog(
                    indicatorColumn,
                    isUpperMostColumnLevelHidden,
                    withIndicatorColumns))
            {
                _dataSourceManager.UpdateRowsOrder(
                    _portfolioMonitorControl.GridControl.GetVisibleRows(),
                    SortingType.ManualSort);

                updateModelViewData();
                OnHasBeenModified();
            }
        }

        /// <summary>
        /// The method returns early when the layout cannot take another chart. Otherwise the chart
        /// count is taken before and after the dialog call, and both counts go to
        /// displayNoStudiesOnAddingChartMessage.
        /// </summary>
        private void processCommandAddChartWithoutSymbolBarBuildSpecification()
        {
            Log.Info("[PortfolioMonitorController.processCommandAddChartWithoutSymbolBarBuildSpecification] Start.");

            if (!AnalyticsLayout.CanAddChart())
            {
                return;
            }

            var initialChartsCount = AnalyticsController.GetChartIds().Count;

            // The analytics controller is started before the template manager's symbol is read and
            // the dialog is launched.
            StartAnalyticsController();

            var symbol = _portfolioMonitorAnalyticsController.GetTemplateManager(null).Symbol;

            AnalyticsController.IcDialogLauncher.LaunchAddChartDialog(symbol, true);

            var finalChartsCount = AnalyticsController.GetChartIds().Count;

            displayNoStudiesOnAddingChartMessage(initialChartsCount, finalChartsCount);

            Log.Info("[PortfolioMonitorController.processCommandAddChartWithoutSymbolBarBuildSpecification] Finish.");
        }

        private void processCommandModifyChartWithoutSymbolBarBuildSpecification(MonitorContextData contextData)
        {
            Log.Info("[PortfolioMonitorController.processCommandModifyChartWithoutSymbolBarBuildSpecification] Start.");

            QUAREVIAUtils.VerifyNotNull(contextData.HasChartInfo, "contextData.HasChartInfo");

            var symbol = _portfolioMonitorAnalyticsController.GetTemplateManager(contextData.ChartId).Symbol;

            // The dialog is opened for the chart id carried by the context, seeded with its
            // template manager's symbol.
            AnalyticsController.IcDialogLauncher.LaunchModifyChartDialog(
                contextData.ChartId,
                symbol,
                true);

            Log.Info("[PortfolioMonitorController.processCommandModifyChartWithoutSymbolBarBuildSpecification] Finish.");
        }

        /// <summary>
        /// A null or empty name fails verification. The portfolio's symbols are added with
        /// resolution requested.
        /// </summary>
        private void addPortfolio(string portfolioName)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(portfolioName, "portfolioName");

            var symbols = _portfolioManager.GetPortfolioSymbols(portfolioName);
            addSymbols(symbols, needToResolve: true);
        }

        /// <summary>
        /// Each specification's ProposedSymbol is collected in supervisor order, with capacity
        /// preset to the count. Duplicate proposed symbols are kept.
        /// </summary>
        private void openCreatePortfolioDialog()
        {
            var symbolSpecifications = SymbolSupervisor.GetSymbolSpecifications();
            var symbols = new List<string>(symbolSpecifications.Count);
            foreach (var symbol in symbolSpecifications)
            {
                symbols.Add(symbol.ProposedSymbol);
            }

            _portfolioManager.CreatePortfolioInPortfolioEditor(symbols);
        }

        /// <summary>
        /// IsDataInRequest is sampled before and after the update steps.
        /// reportAsyncRequestsCheckpoint receives both values, for example false then true when a
        /// request became pending during the update.
        /// </summary>
        private void updateModelViewData()
        {
            var isDataInRequest = _dataSourceManager.DataSource.IsDataInRequest;

            _tradingController.UpdateNotifications();
            _addedColumnNotificationsManager.UpdateNotifications();
            _dataSourceManager.UpdateData();
            _visualParametersContextHolder.RefreshData();
            _portfolioMonitorControl.UpdateData();
            _titleProvider.UpdateCurrentTitleAndNotify();
            _tradingController.RefreshData();

            var isDataInRequestAfterUpdate = _dataSourceManager.DataSource.IsDataInRequest;
            reportAsyncRequestsCheckpoint(isDataInRequest, isDataInRequestAfterUpdate);

            updateMetrics();
        }

        /// <summary>
        /// The write order here must match the read order in deserializeVersion5 item for item; a
        /// mismatch would feed one component's bits to another.
        /// </summary>
        private void serializeRecentVersion(IBitWriter archive)
        {
            base.Serialize(archive);
            SerializationUtils.Serialize(archive, _labelController);
            SerializationUtils.Serialize(archive, _domDepthManager);
            SerializationUtils.Serialize(archive, _tradingController);
            SerializationUtils.Serialize(archive, _userValueEntityManager);
            SerializationUtils.Serialize(archive, _dataSourceManager);
            SerializationUtils.Serialize(archive, _portfolioMonitorControl);
            SerializationUtils.Serialize(archive, _visualParametersContextHolder);
            SerializationUtils.Serialize(archive, _filteringParametersContextHolder);
            SerializationUtils.Serialize(archive, _columnCustomNameManager);
        }

        /// <summary>
        /// Version 0 archives hold no data source manager state, so the manager is refreshed
        /// instead before the control reads its part.
        /// </summary>
        private void deserializeVersion0(IBitReader archive)
        {
            deserializeFacade(archive);
            _dataSourceManager.Refresh();
            _portfolioMonitorControl.Deserialize(archive);
        }

        /// <summary>
        /// After the control is read, filters restored into the data source's filter manager are
        /// applied to the filtering parameters holder.
        /// </summary>
        private void deserializeVersion1(IBitReader archive)
        {
            deserializeFacade(archive);
            _dataSourceManager.Deserialize(archive);
            _portfolioMonitorControl.Deserialize(archive);
            _filteringParametersContextHolder.ApplyFilters(_dataSourceManager.FilterManager.FiltersMap);
        }

        /// <summary>
        /// Versions 2 to 4 each replay the previous version and then read one more block appended
        /// at the end. For example, version 4 reads the facade, data source, control, visual
        /// parameters, trading state and filtering parameters, in that order.
        /// </summary>
        private void deserializeVersion2(IBitReader archive)
        {
            deserializeVersion1(archive);
            _visualParametersContextHolder.Deserialize(archive);
        }

        private void deserializeVersion3(IBitReader archive)
        {
            deserializeVersion2(archive);
            _tradingController.DeserializeTradingStateProvider(archive);
        }

        private void deserializeVersion4(IBitReader archive)
        {
            deserializeVersion3(archive);
            _filteringParametersContextHolder.Deserialize(archive);
        }

        /// <summary>
        /// This mirrors serializeRecentVersion. initializeSupervisorsWithSymbols runs between the
        /// base state and the label controller, so each component has its symbol entries before its
        /// own state is read.
        /// </summary>
        private void deserializeVersion5(IBitReader archive)
        {
            base.Deserialize(archive);
            initializeSupervisorsWithSymbols();
            SerializationUtils.Deserialize(archive, _labelController);
            SerializationUtils.Deserialize(archive, _domDepthManager);
            SerializationUtils.Deserialize(archive, _tradingController);
            SerializationUtils.Deserialize(archive, _userValueEntityManager);
            SerializationUtils.Deserialize(archive, _dataSourceManager);
            SerializationUtils.Deserialize(archive, _portfolioMonitorControl);
            SerializationUtils.Deserialize(archive, _visualParametersContextHolder);
            SerializationUtils.Deserialize(archive, _filteringParametersContextHolder);
            SerializationUtils.Deserialize(archive, _columnCustomNameManager);
        }

        private void deserializeFacade(IBitReader archive)
        {
            // PeekByte leaves the byte in place. For values below
            // FACADE_MERGED_SERIALIZATION_VERSION, that byte stays for base.Deserialize to
            // consume; otherwise it is read off as the facade version.
            var version = archive.PeekByte();

            Log.Info(
                "[PortfolioMonitorController.deserializeFacade] Started. Version: {0}.",
                version);

            // Older layouts carry no label state, so default labels are added after the symbols
            // are registered.
            if (version < FACADE_MERGED_SERIALIZATION_VERSION)
            {
                base.Deserialize(archive);
                initializeSupervisorsWithSymbols();
                _labelController.AddDefaultLabels();
            }
            else
            {
                archive.ReadByte();

                switch (version)
                {
                    case 2:
                        deserializeFacadeVersion2(archive);
                        break;

                    case 3:
                        deserializeFacadeVersion3(archive);
                        break;

                    // Any merged version other than 2 or 3 fails verification.
                    default:
                        QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.", version, this.GetType());
                        break;
                }
            }
        }

        /// <summary>
        /// Facade version 2 adds label data, read without a version prefix, after the base state
        /// and symbol registration.
        /// </summary>
        private void deserializeFacadeVersion2(IBitReader archive)
        {
            base.Deserialize(archive);
            initializeSupervisorsWithSymbols();
            _labelController.DeserializeUnversioned(archive);
        }

        /// <summary>
        /// Facade version 3 extends version 2 with depth manager state and trading state, in that
        /// order.
        /// </summary>
        private void deserializeFacadeVersion3(IBitReader archive)
        {
            deserializeFacadeVersion2(archive);

            _domDepthManager.Deserialize(archive);
            _tradingController.DeserializeUnversioned(archive);
        }

        /// <summary>
        /// Each symbol id known to the supervisor is added to the depth, label and trading
        /// managers; this is called right after base deserialization.
        /// </summary>
        private void initializeSupervisorsWithSymbols()
        {
            foreach (var symbolId in SymbolSupervisor.GetSymbolIds())
            {
                _domDepthManager.AddSymbol(symbolId);
                _labelController.AddSymbol(symbolId);
                _tradingController.AddSymbol(symbolId);
            }
        }

        private void activateRow(int dataSourceRowIndex)
        {
            _portfolioMonitorControl.GridControl.ActivateRow(dataSourceRowIndex);
        }

        /// <summary>
        /// Rows are matched by reference, not by value. Every row holding this exact specification
        /// object is activated in turn, because the loop does not stop at the first match.
        /// </summary>
        private void activateRow(SymbolSpecification symbolSpecification)
        {
            var rows = _dataSourceManager.DataSource.Rows;

            for (var rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                if (ReferenceEquals(rows[rowIndex].SymbolSpecification, symbolSpecification))
                {
                    activateRow(rowIndex);
                }
            }
        }

        /// <summary>
        /// ColumnId is a nullable index into Columns. A null value or a non-indicator column fails
        /// verification before the cast.
        /// </summary>
        private IPortfolioMonitorIndicatorColumn getIndicatorColumn(MonitorContextInfo contextInfo)
        {
            QUAREVIAUtils.Verify(contextInfo.ColumnId != null, "Column is null in indicator context.");

            var column = _dataSourceManager.DataSource.Columns[(int) contextInfo.ColumnId];

            QUAREVIAUtils.Verify(
                column.Match(ColumnTypeFilter.IndicatorColumnFilter),
                "Non indicator column type.");

            return (IPortfolioMonitorIndicatorColumn) column;
        }

        /// <summary>
        /// A missing column id gives false here instead of failing verification.
        /// </summary>
        private bool isOrderFillEffectColumn(MonitorContextInfo contextInfo)
        {
            if (contextInfo.ColumnId == null)
            {
                return false;
            }

            return _dataSourceManager.DataSource.Columns[(int) contextInfo.ColumnId].Match(
                ColumnTypeFilter.OrderFillEffectColumnFilter);
        }

        /// <summary>
        /// A context without a row id gives null; callers such as getParentRow verify the result.
        /// </summary>
        private IPortfolioMonitorRow getRow(MonitorContextInfo contextInfo)
        {
            if (contextInfo.RowId == null)
            {
                return null;
            }

            return _dataSourceManager.DataSource.Rows[(int) contextInfo.RowId];
        }

        /// <summary>
        /// A context without a column id gives null, which addFilter rejects through verification.
        /// </summary>
        private IPortfolioMonitorColumn getColumn(MonitorContextInfo contextInfo)
        {            
            if (contextInfo.ColumnId == null)
            {
                return null;
            }

            return _dataSourceManager.DataSource.Columns[(int)contextInfo.ColumnId];
        }

        /// <summary>
        /// A child row maps to its parent row, and a top-level row maps to itself.
        /// </summary>
        private IPortfolioMonitorRow getParentRow(MonitorContextInfo contextInfo)
        {
            var row = getRow(contextInfo);
            QUAREVIAUtils.VerifyNotNull(row, "Context for Dom should contain information about row.");
            return row.ParentRow ?? row;
        }

        /// <summary>
        /// Ids follow the visible row order and are not de-duplicated, unlike getSymbolIds. Each
        /// visible resolved row adds its own id.
        /// </summary>
        private IList<SymbolId> getVisibleAndResolvedSymbolIds()
        {
            var symbolIds = new List<SymbolId>();

            foreach (var row in _portfolioMonitorControl.GridControl.GetVisibleRows())
            {
                if (row.SymbolSpecification.ResolveState == ResolveState.Resolved)
                {
                    symbolIds.Add(row.SymbolId);
                }
            }

            return symbolIds;
        }

        /// <summary>
        /// Counts up to CONFIRMATION_LIMIT_OF_CHART_VIEWS pass without a prompt, because the ||
        /// short-circuits before Confirm. Only larger counts ask the user, and a declined prompt
        /// returns false.
        /// </summary>
        private bool confirmConversion(int chartViewCount)
        {
            var message = string.Format(QUAREVIA.Monitor.Service.Resources.PortfolioMonitor.HugeConversionConfirmationMessage, Environment.NewLine);
            var title = QUAREVIA.Monitor.Service.Resources.Resource.WarningMessageBoxCaption;

            return chartViewCount <= CONFIRMATION_LIMIT_OF_CHART_VIEWS ||
                   _portfolioMonitorControl.Confirm(message, title);
        }

        /// <summary>
        /// A child band means a Chart context under ParentStudy grouping, or a Study context under
        /// ChildStudy grouping.
        /// </summary>
        private bool isChildBandClicked(MonitorContextInfo contextInfo)
        {
            var groupStyle = _portfolioMonitorControl.GridControl.GroupStyle;

            return (groupStyle == ColumnGroupStyle.ParentStudy && contextInfo.Context == MonitorContext.Chart) ||
                (groupStyle == ColumnGroupStyle.ChildStudy && contextInfo.Context == MonitorContext.Study);
        }
    }
}
