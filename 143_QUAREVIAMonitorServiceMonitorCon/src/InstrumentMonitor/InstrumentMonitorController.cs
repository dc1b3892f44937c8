/*
 * Shows the analytics of a single instrument in a virtual table and keeps that table, the window
 * title, the launch information and a thermometer output in step with the one symbol the monitor
 * tracks. The private constructor wires the parts together, and Create then calls initialize,
 * which runs the base Initialize and subscribes to events, so instances must come from Create. A
 * symbol change goes through resolveSymbol, which puts the symbol into an in-progress
 * specification, rebuilds the table structure, updates the title and columns and hands the text to
 * SymbolResolver. The result comes back through OnExpressionResolved, which pushes the resolved
 * specification into the table, title, launch info and thermometer. Menu commands reach table
 * cells through GetContextData and ProcessCommand, and persistence writes a leading version byte
 * before the base, table-controller and control state, while reading picks one of three layouts by
 * peeking at the first byte.
 */
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.UI.SymbolEntryContract;
using QUAREVIA.Framework.UI.SymbolEntryIC;
using QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.UI.StudyEngineUtility.ConditionImageProvider;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;
using QUAREVIA.Monitor.Service.MonitorController.CellSleeping;
using QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.CellSleeping;
using QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.VirtualTable;
using QUAREVIA.Monitor.Service.MonitorController.SymbolResolver;
using QUAREVIA.Monitor.Service.MonitorController.Thermometer;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.View;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;


namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor
{
    /// <summary>
    /// Controller of the instrument monitor.
    /// </summary>
    internal sealed class InstrumentMonitorController
        : MonitorControllerBase, IInstrumentMonitorController
    {
        #region Private Constants

        /// <summary>
        /// Serialize writes this value as the first byte. Deserialize compares the peeked first
        /// byte against 0, 1 and this value, so it must stay different from 0 and 1, which the
        /// older layouts begin with and which are not consumed as a version marker.
        /// </summary>
        private const byte FACADE_MERGED_SERIALIZATION_VERSION = 2;
        private const int SERIALIZATION_VERSION = 2;

        #endregion

        #region Private Fields

        /// <summary>
        /// Popup symbol entry; its result is delivered to processSymbolEntryResult, which decides
        /// whether the entered text triggers a new resolution.
        /// </summary>
        private readonly ISymbolEntryController _symbolEntryController;
        /// <summary>
        /// Set in Dispose's finally block, so a second Dispose call only logs and returns, even
        /// when the first call threw part way through.
        /// </summary>
        private bool _isDisposed;
        private readonly IInstrumentMonitorControl _instrumentMonitorControl;
        /// <summary>
        /// Rebuilds the virtual table's structure and data from analytics for the tracked symbol,
        /// and reports rows that became pending for removal after a structure refresh.
        /// </summary>
        private readonly VirtualTableController _virtualTableController;
        /// <summary>
        /// Holds the rows, columns and cells shown by the control; the same instance is also cast
        /// to IVirtualTableUI for the control and the title provider.
        /// </summary>
        private readonly IVirtualTable _virtualTable;
        private readonly LaunchInfoProvider _launchInfoProvider;
        private readonly TitleProvider _titleProvider;
        private readonly IMonitorPerformanceNotifier _monitorPerformanceNotifier;
        /// <summary>
        /// Raised only around the RefreshStructure calls in resolveSymbol and OnExpressionResolved;
        /// while it is true, OnHasBeenModified does not forward to the base, so a structure rebuild
        /// caused by a symbol change does not report the monitor as modified.
        /// </summary>
        private bool _suspendStructureUpdateNotification;
        /// <summary>
        /// Exposes the SymbolId and SymbolSpecification of the single symbol this monitor tracks;
        /// most methods here read the current symbol through it rather than through
        /// SymbolSupervisor.
        /// </summary>
        private readonly SymbolSupervisorAdapter _symbolSupervisorAdapter;

        /// <summary>
        /// Price display for the tracked symbol; it is subscribed only while the symbol's
        /// specification is resolved (see replaceThermometerSymbol and initializeThermometer).
        /// </summary>
        private readonly ThermometerOutput _thermometerOutput;
        /// <summary>
        /// Kept with its concrete type next to the base AnalyticsController property so that
        /// processCommandSelectConditions can call LaunchIndicatorModificationDialog.
        /// </summary>
        private readonly InstrumentMonitorAnalyticsController _instrumentMonitorAnalyticsController;

        #endregion

        #region Constructors

        /// <summary>
        /// The base constructor runs before these checks, so arguments handed to it are checked by
        /// the base first. Inside the body, the analytics controller is created and started before
        /// the alert manager, the layout and the table controller, because each of them takes
        /// AnalyticsController or SymbolSupervisor from the base.
        /// </summary>
        private InstrumentMonitorController(
            IInstrumentMonitorControl instrumentMonitorControl,
            IRefreshingManager refreshingManager,
            IExpressionResolutionManager expressionResolutionManager,
            ISystemMessageSender systemMessageSender,
            IStudyFactory studyFactory,
            IAoObjectsFactory aoFactory,
            IConditionImageProvider conditionImageProvider,
            ICdpAdapter cdpAdapter,
            ISynchronizeInvoke synchronizeInvoke,
            IMonitorPerformanceNotifier monitorPerformanceNotifier,
            IEnablementProvider enablementProvider,
            IMonitorMetricReporter metricReporter,
            IDataflowTracker dataflowTracker,
            ISymbolAutosuggestProvider symbolAutosuggestProvider,
            IOrderGraphics orderGraphics,
            long zallaBexDocumentId)
            : base(
                instrumentMonitorControl,
                studyFactory,
                refreshingManager,
                enablementProvider,
                expressionResolutionManager,
                dataflowTracker,
                synchronizeInvoke,
                symbolAutosuggestProvider,
                metricReporter,
                zallaBexDocumentId
            )
        {
            // These arguments are only null-checked here; they are used later in the body (or were
            // passed to the base) without further checks.
            QUAREVIAUtils.VerifyArgumentNotNull(expressionResolutionManager, "expressionResolutionManager");
            QUAREVIAUtils.VerifyArgumentNotNull(studyFactory, "studyFactory");
            QUAREVIAUtils.VerifyArgumentNotNull(cdpAdapter, "cdpAdapter");
            QUAREVIAUtils.VerifyArgumentNotNull(synchronizeInvoke, "synchronizeInvoke");
            QUAREVIAUtils.VerifyArgumentNotNull(conditionImageProvider, "conditionImageProvider");
            QUAREVIAUtils.VerifyArgumentNotNull(orderGraphics, "orderGraphics");

            // EnsureArgumentNotNull returns the checked argument, so the check and the field
            // assignment happen in one step.
            _instrumentMonitorControl = QUAREVIAUtils.EnsureArgumentNotNull(instrumentMonitorControl, "instrumentMonitorControl");
            _monitorPerformanceNotifier = QUAREVIAUtils.EnsureArgumentNotNull(monitorPerformanceNotifier, "monitorPerformanceNotifier");

            _instrumentMonitorAnalyticsController
                = new InstrumentMonitorAnalyticsController(aoFactory, studyFactory, SymbolSupervisor, metricReporter, DefaultBarBuildSpecification);
            // Analytics is enabled before Start is called on the controller.
            _instrumentMonitorAnalyticsController.IsAnalyticsEnabled = true;
            _instrumentMonitorAnalyticsController.Start();
            // Publishing the instance through the base property lets the base class, the alert
            // manager and the virtual table controller work against the same analytics controller.
            AnalyticsController = _instrumentMonitorAnalyticsController;
            AlertManager = new IcAlertManager(aoFactory, AnalyticsController, SymbolSupervisor, systemMessageSender);
            AnalyticsLayout = new InstrumentMonitorAnalyticsLayout(SymbolSupervisor);
            _symbolSupervisorAdapter = new SymbolSupervisorAdapter(SymbolSupervisor);

            // The label and scale providers come from the CDP adapter that was checked above.
            _thermometerOutput = new ThermometerOutput(cdpAdapter.LabelProvider, cdpAdapter.ScaleProvider);

            // The control is initialized with the table's UI view before the table controller is
            // created and starts filling the table.
            _virtualTable = new VirtualTable.VirtualTable(conditionImageProvider, orderGraphics);
            IVirtualTableUI virtualTableUI = _virtualTable as IVirtualTableUI;
            _instrumentMonitorControl.Initialize(virtualTableUI, false);
            _virtualTableController = new VirtualTableController(
                _virtualTable,
                _symbolSupervisorAdapter,
                AnalyticsController,
                _thermometerOutput);
            // Reads the selected column from the control, which is why it takes the control rather
            // than the table.
            _launchInfoProvider = new LaunchInfoProvider(_instrumentMonitorControl);
            _titleProvider = new TitleProvider(virtualTableUI);

            // Entry popup without history; the autosuggest provider is the same one passed to the
            // base.
            _symbolEntryController
                = new NoHistorySymbolEntryController(
                    symbolAutosuggestProvider);
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Creates the controller.
        /// </summary>
        /// <returns>Created instance.</returns>
        public static InstrumentMonitorController Create(
            IInstrumentMonitorControl instrumentMonitorControl,
            IRefreshingManager refreshingManager,
            IExpressionResolutionManager expressionResolutionManager,
            ISystemMessageSender systemMessageSender,
            IStudyFactory studyFactory,
            IAoObjectsFactory aoFactory,
            IConditionImageProvider conditionImageProvider,
            ICdpAdapter cdpAdapter,
            ISynchronizeInvoke synchronizeInvoke,
            IMonitorPerformanceNotifier monitorPerformanceNotifier,
            IEnablementProvider enablementProvider,
            IMonitorMetricReporter metricReporter,
            IDataflowTracker dataflowTracker,
            ISymbolAutosuggestProvider symbolAutosuggestProvider,
            IOrderGraphics orderGraphics,
            long zallaBexDocumentId)
        {
            // Construction and initialization are split: the instance is fully built before
            // initialize runs the base Initialize and attaches event handlers, so callbacks into
            // the overrides below find every field already set.
            InstrumentMonitorController result = new InstrumentMonitorController(
                instrumentMonitorControl,
                refreshingManager,
                expressionResolutionManager,
                systemMessageSender,
                studyFactory,
                aoFactory,
                conditionImageProvider,
                cdpAdapter,
                synchronizeInvoke,
                monitorPerformanceNotifier,
                enablementProvider,
                metricReporter,
                dataflowTracker,
                symbolAutosuggestProvider,
                orderGraphics,
                zallaBexDocumentId);

            result.initialize();
            return result;
        }

        #endregion

        #region Public Methods

        /// <inheritdoc/>
        public override event EventHandler<EventArgs> TitleChanged
        {
            add
            {
                // Handlers are stored on the title provider, which raises the event when the
                // symbol or title data changes.
                _titleProvider.TitleChanged += value;
            }
            remove
            {
                _titleProvider.TitleChanged -= value;
            }
        }

        /// <inheritdoc/>
        public override event EventHandler<EventArgs> UpdateLinkedWindow
        {
            add
            {
                // Handlers are stored on the launch info provider rather than on this class.
                _launchInfoProvider.UpdateLinkedWindow += value;
            }
            remove
            {
                _launchInfoProvider.UpdateLinkedWindow -= value;
            }
        }

        /// <inheritdoc/>
        public override event EventHandler<EventArgs> ChartChanged
        {
            add
            {
                // The handler is attached to both the launch info provider and the base event, so
                // it can be raised by either source; remove mirrors add so that both registrations
                // are dropped.
                _launchInfoProvider.ChartChanged += value;
                base.ChartChanged += value;
            }
            remove
            {
                _launchInfoProvider.ChartChanged -= value;
                base.ChartChanged -= value;
            }
        }

        /// <inheritdoc/>
        public override bool AreIndicatorParametersShown
        {
            get
            {
                // The flag lives on the virtual table; this property only forwards to it.
                return _virtualTable.AreIndicatorParametersShown;
            }
            set
            {
                _virtualTable.AreIndicatorParametersShown = value;
            }
        }

        /// <inheritdoc/>
        public override RawTitleData RawTitleData
        {
            get
            {
                // Title data is built by the title provider from the symbol passed to
                // UpdateSymbol.
                return _titleProvider.RawTitleData;
            }
        }

        /// <inheritdoc/>
        public override void MergeStudyManager(string symbol, IStudyManager studyManager, bool isGlobalRecalculationModeUsed)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(studyManager, "studyManager");

            // Merge returns null when no trading context was merged; only a successful merge
            // re-resolves the active symbol so that the table, title and launch info reflect the
            // merged studies.
            EntityId mergedTradingContextId = Merge(symbol, studyManager, isGlobalRecalculationModeUsed);
            if (mergedTradingContextId != null)
            {
                resolveActiveSymbol();
            }
        }

        /// <inheritdoc/>
        public override void ChangeOrCreateChart(Guid chartType)
        {
            // An empty chart type is rejected before any chart is created or changed.
            QUAREVIAUtils.VerifyArgument(chartType != Guid.Empty, "chartType");

            // With a column selected, that column's chart changes type; with no selection, a new
            // chart of the requested type is added instead.
            IVirtualTableColumn column = _launchInfoProvider.GetSelectedColumn();
            if (column == null)
            {
                AddChart(chartType);
            }
            else
            {
                AnalyticsController.ChangeChartType(column.ChartId, chartType);
            }
        }

        /// <inheritdoc/>
        public override LaunchInfoData GetCurrentLaunchInfoData()
        {
            return _launchInfoProvider.GetCurrentLaunchInfoData();
        }

        /// <inheritdoc/>
        public override Guid GetSelectedColumnChartType()
        {
            IVirtualTableColumn column = _launchInfoProvider.GetSelectedColumn();
            if (column != null)
            {
                // The type reported is the root study type of the selected column's chart;
                // Guid.Empty means no column is selected.
                return column.ChartSpecification.RootStudyTypeId;
            }
            return Guid.Empty;
        }

        /// <inheritdoc/>
        public override void SetupDefaultView(string symbol, DefaultViewSettings defaultViewSettings)
        {
            // After the default layout is built for the symbol, the active symbol is resolved
            // again so the table and title follow the new layout.
            SetupDefaultLayout(symbol, defaultViewSettings);
            resolveActiveSymbol();
        }

        /// <inheritdoc/>
        public override void ApplySymbol(string symbol)
        {
            // If the symbol already matches the tracked specification, nothing is resolved and the
            // monitor is not marked modified.
            if (_symbolSupervisorAdapter.SymbolSpecification.MatchSymbol(symbol))
            {
                return;
            }

            // No QFormula ids are passed, so the symbol is resolved as plain text; the monitor is
            // then reported as modified.
            resolveSymbol(symbol, null, null);
            OnHasBeenModified();
        }

        /// <inheritdoc/>
        public override void OnSyntheticStrategyColorChanged()
        {
            // Colour changes are applied directly to the table; no structure refresh is needed.
            _virtualTable.UpdateSyntheticStrategyColor();
        }

        /// <inheritdoc/>
        public void ShowSymbolEntryControl(string initialText)
        {
            // The popup is anchored at the top centre of the control in screen coordinates; for a
            // client width of 400 the client point (200, 0) is converted by PointToScreen.
            Control control = (Control)_instrumentMonitorControl;
            Point location = control.PointToScreen(new Point(control.ClientSize.Width / 2, 0));

            Padding padding = new Padding(14);

            // The result callback is processSymbolEntryResult, which ignores cancelled or
            // unchanged entries.
            _symbolEntryController.Show(
                parent: control,
                location: location,
                horizontalAlignment: HorizontalAlignment.Center,
                verticalAlignment: VerticalAlignment.Center,
                padding: padding,
                isStatusBarMode: false,
                initialText: initialText,
                resultDelegate: processSymbolEntryResult,
                persistent: true
            );
        }

        /// <inheritdoc/>
        public override void SetQuoteMode(QuoteMode quoteMode)
        {
            // Only the thermometer output uses the quote mode.
            _thermometerOutput.SetQuoteMode(quoteMode);
        }

        /// <inheritdoc/>
        public override void Serialize(IBitWriter archive)
        {
            // There were versions 0, 1 and 2 of this class serializer.
            // Version 0 is the original version 0 of MonitorControllerBase plus version 0 of this class serializer but without header version field.
            // Version 1 MonitorControllerBase version 0 plus version 1 of this class serializer but without header version field.
            // Version 2 is the recent version. It contains version, header version field as the recent version of MonitorControllerBase and version 2 of this class serializer.

            // There are possible scenarios we should support for this class serializer to simplify roll back:
            // [Important. This class handles content even in virtual table header cell] Version 0 <-> Version 2. OK
            // [Important. This class handles content even in virtual table header cell (storage virtual table has no header) - Version 1 is wrong no header] Version 1 <-> Version 1. OK

            // Also we have to support the following backward scenario [can be needed to rollback from 8.17 to 8.15] (forward scenarios are covered above):
            // [Important. Version 2 of this class handles virtual table header (virtual table header) cell] Version 0 or Version 1 -> Version 2. OK
            // [Important. Version 2 of this class handles virtual table header and modern versions of analytics surface (study heads are just headers)] Version 2 -> Version 0. OK
            // [Important. Version 2 of this class handles virtual table header and modern versions of analytics surface (study heads are just headers)] Version 2 -> Version 1. OK
            archive.WriteByte(FACADE_MERGED_SERIALIZATION_VERSION);

            // After the version byte, the stream holds the base state, then the table controller,
            // then the control; deserializeVersion2 reads the parts back in this same order.
            serializeRecentVersion(archive);
        }

        /// <inheritdoc/>
        public override void Deserialize(IBitReader archive)
        {
            // The first byte is only peeked: for 0 and 1 it stays in the stream and is read again
            // by deserializeFacade and the base, while for the current version it is consumed here
            // before deserializeVersion2 runs. For example, a stream starting with 2 has that byte
            // read and the base state then starts at the next byte; any other first byte fails the
            // Verify.
            byte version = archive.PeekByte();
            switch (version)
            {
                case 0:
                    deserializeVersion0(archive);
                    break;
                case 1:
                    deserializeVersion1(archive);
                    break;
                case FACADE_MERGED_SERIALIZATION_VERSION:
                    archive.ReadByte();
                    deserializeVersion2(archive);
                    break;
                default:
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(InstrumentMonitorController));
                    break;
            }
        }

        /// <inheritdoc/>
        public override void Dispose()
        {
            // A repeated call only logs and leaves the already released parts untouched.
            if (_isDisposed)
            {
                Log.Info("[InstrumentMonitorController.Dispose] Trying to dispose object twice.");
                return;
            }

            try
            {
                // Handlers are detached first so no event reaches this controller while its parts
                // are being disposed; the base is disposed last.
                unsubscribeFromEvents();

                _titleProvider.Dispose();
                _launchInfoProvider.Dispose();
                _thermometerOutput.Dispose();
                base.Dispose();
            }
            finally
            {
                // Set even if a step above throws, so Dispose is never retried on a partly
                // released object.
                _isDisposed = true;
            }
        }

        #endregion

        #region Protected Methods

        /// <inheritdoc/>
        protected override SymbolSpecification GetSymbolSpecification(SymbolId symbolId)
        {
            // This monitor tracks exactly one symbol, so any other id is an error rather than a
            // lookup.
            QUAREVIAUtils.Verify(_symbolSupervisorAdapter.SymbolId == symbolId, "Unexpected symbol provided.");
            return _symbolSupervisorAdapter.SymbolSpecification;
        }

        /// <inheritdoc/>
        protected override IList<SymbolId> GetResolvedSymbolIds()
        {
            SymbolId symbolId = _symbolSupervisorAdapter.SymbolId;
            SymbolSpecification symbolSpecification = _symbolSupervisorAdapter.SymbolSpecification;
            List<SymbolId> symbolIds = new List<SymbolId>();
            // The list has one entry only when a symbol exists and is resolved; an in-progress or
            // unresolved symbol gives an empty list.
            if (symbolId != null && symbolSpecification != null && symbolSpecification.ResolveState == ResolveState.Resolved)
            {
                symbolIds.Add(symbolId);
            }
            return symbolIds;
        }

        /// <inheritdoc/>
        protected override void AddPriceRelatedOutput(SymbolId symbolId, SymbolSpecification symbolSpecification)
        {
            // We should not add just resolved symbol in outputs till out proper subscription for it happens in OnSymbolResolved
            replaceThermometerSymbol(symbolSpecification);
        }

        /// <inheritdoc/>
        protected override SymbolId AddSymbolInInitialState(string symbol, IBarBuildSpecification barBuildSpecification)
        {
            // The base adds the symbol, and it is then switched straight to the in-progress state,
            // as resolveSymbol expects.
            SymbolId symbolId = base.AddSymbolInInitialState(symbol, barBuildSpecification);
            SymbolSupervisor.SwitchToInProgressState(symbolId);
            return symbolId;
        }

        /// <inheritdoc/>
        protected override bool ReplaceSymbol(SymbolId symbolId, SymbolSpecification symbolSpecification)
        {
            // The thermometer is moved to the new specification before the base replaces the
            // symbol.
            replaceThermometerSymbol(symbolSpecification);
            return base.ReplaceSymbol(symbolId, symbolSpecification);
        }

        /// <inheritdoc/>
        protected override void UpdateAlertEnablements()
        {
            // Alert enablements are read from the provider and stored on the table each time this
            // is called.
            _virtualTable.AlertEnablements = EnablementProvider.GetAlertEnablements();
        }

        /// <inheritdoc/>
        protected override void RefreshData()
        {
            // Without a tracked symbol there is nothing to refresh.
            if (_symbolSupervisorAdapter.SymbolId != null)
            {
                _virtualTableController.RefreshData();
            }
        }

        /// <inheritdoc/>
        protected override void RefreshModelStructure()
        {
            if (_symbolSupervisorAdapter.SymbolId != null)
            {
                // A structure refresh must start with no rows waiting for removal; the refresh may
                // mark rows for removal, which removePendingIndicators then handles.
                QUAREVIAUtils.Verify(!_virtualTableController.HasPendingRowsToRemove, "Not expected state of the virtual table before refreshing structure!");

                _virtualTableController.RefreshStructure();

                removePendingIndicators();
            }
        }

        /// <inheritdoc/>
        protected override MonitorContextData GetContextData(MonitorContextInfo contextInfo)
        {
            // The symbol is always the tracked one; the chart comes from the column, if any, and
            // the indicator from either the cell or the row.
            MonitorContextData result = new MonitorContextData();
            result.ContextInfo = contextInfo;
            result.SymbolId = _symbolSupervisorAdapter.SymbolId;

            IVirtualTableRow row = getRow(contextInfo);
            IVirtualTableColumn column = getColumn(contextInfo);
            result.ChartId = column == null ? null : column.ChartId;
            // For a cell context both row and column must be given, and the indicator comes from
            // that cell. Otherwise the row's own indicator is used, or IndicatorData.Empty when no
            // row is given; for example RowId 3 with no ColumnId yields row 3's indicator and a
            // null ChartId.
            if (MonitorContextInfo.HasFlag(contextInfo.Context, MonitorContext.Cell))
            {
                QUAREVIAUtils.Verify(row != null && column != null, "Column or row is not specified for cell data.");
                result.IndicatorData = row[column.Index].Indicator;
            }
            else
            {
                result.IndicatorData = row == null ? IndicatorData.Empty : row.Indicator;
            }

            return result;
        }

        /// <inheritdoc/>
        protected override bool ProcessCommand(MonitorCommand command, IEnumerable<MonitorContextData> affectedContexts)
        {
            // Commands handled here return true; all others go to the base, and a command the base
            // also rejects fails the Verify.
            switch (command)
            {
                case MonitorCommand.AddChart:
                    processCommandAddChart();
                    return true;
                case MonitorCommand.ModifyChart:
                    // ModifyChart uses only the first affected context; any further contexts are
                    // ignored.
                    processCommandModifyChart(affectedContexts.GetElement(0));
                    return true;
                case MonitorCommand.SelectConditions:
                    processCommandSelectConditions();
                    return true;
                case MonitorCommand.CreateCollarAlert:
                case MonitorCommand.CreateTargetAlert:
                    // The collar and target variants differ from the ...UsingIndicator ones below
                    // only in the toUseOutputs flag passed on.
                    processCommandAddAlerts(affectedContexts,  /* toUseOutputs: */ true);
                    return true;
                case MonitorCommand.CreateCollarAlertUsingIndicator:
                case MonitorCommand.CreateTargetAlertUsingIndicator:
                    processCommandAddAlerts(affectedContexts, /* toUseOutputs: */ false);
                    return true;
                default:
                    {
                        bool result = base.ProcessCommand(command, affectedContexts);
                        QUAREVIAUtils.Verify(result, "Not supported menu command {0} is received.", command);
                        return result;
                    }
            }
        }

        /// <inheritdoc/>
        protected override void OnExpressionResolved(SymbolSpecification symbolSpecification, SymbolResolvedEventArgs e)
        {
            // The resolved specification is compared with the one tracked before the call. When it
            // differs, the symbol is replaced and the table, title, launch info and column
            // metadata are updated; when it is equal, only the title is refreshed. The base
            // handler runs last in both cases.
            IResolvedExpressionData resolvedSymbolData = e.ResolvedExpressionData;
            SymbolId symbolId = _symbolSupervisorAdapter.SymbolId;
            SymbolSpecification previousSymbolSpecification = _symbolSupervisorAdapter.SymbolSpecification;
            SymbolSpecification newSymbolSpecification = symbolSpecification;

            bool resolveSuccess = newSymbolSpecification.ResolveState == ResolveState.Resolved;
            bool symbolSpecificationChanged = !previousSymbolSpecification.Equals(newSymbolSpecification);

            if (!resolveSuccess)
            {
                // A failed resolution is only logged; the code below still applies the unresolved
                // specification if it changed.
                Log.Info("[InstrumentMonitorController.onExpressionResolved] {0}.", resolvedSymbolData.ResolutionErrorMessage);
            }

            if (symbolSpecificationChanged)
            {
                // ReplaceSymbol also moves the thermometer, which is subscribed only if the new
                // specification is resolved.
                ReplaceSymbol(symbolId, newSymbolSpecification);

                // Structure changes caused by the new symbol must not mark the monitor as
                // modified.
                _suspendStructureUpdateNotification = true;
                _virtualTableController.RefreshStructure();
                _suspendStructureUpdateNotification = false;

                _virtualTable.SymbolSpecification = newSymbolSpecification;
                // QFormula symbols show their display symbol as description; plain symbols show
                // the specification's Description.
                string description = newSymbolSpecification.QFormulaId == null ?
                    newSymbolSpecification.Description :
                    newSymbolSpecification.DisplaySymbol;
                _titleProvider.UpdateSymbol(
                    newSymbolSpecification.DisplaySymbol,
                    description,
                    resolveSuccess);
                _launchInfoProvider.UpdateLaunchInfoData(newSymbolSpecification);
                _virtualTable.UpdateColumnsMetadata();
            }
            else
            {
                // Here the specification is unchanged, so the title is rebuilt from the previous
                // one and always marked as resolved.
                string description = previousSymbolSpecification.QFormulaId == null ?
                    previousSymbolSpecification.Description :
                    previousSymbolSpecification.DisplaySymbol;
                _titleProvider.UpdateSymbol(
                    previousSymbolSpecification.DisplaySymbol,
                    description,
                    true);
            }

            base.OnExpressionResolved(symbolSpecification, e);
        }

        /// <inheritdoc/>
        protected override void OnHasBeenModified()
        {
            // Suppressed only while a symbol-driven structure refresh is running.
            if (!_suspendStructureUpdateNotification)
            {
                base.OnHasBeenModified();
            }
        }

        /// <inheritdoc/>
        protected override CellSleepingControllerBase CreateCellSleepingController(int invisibilitySleepingSeconds)
        {
            // The sleeping model sees both the control and the table, and cell sleep states are
            // applied through the table's setter.
            return new InstrumentMonitorCellSleepingController(
                new InstrumentMonitorCellSleepingModel(_instrumentMonitorControl, _virtualTable),
                _virtualTable.CellSleepingStateSetter,
                invisibilitySleepingSeconds,
                DataflowTracker);
        }

        #endregion

        #region Private Methods
        private void initialize()
        {
            // The base Initialize runs before any handler is attached.
            Initialize();
            subscribeToEvents();
        }

        private void processCommandAddChart()
        {
            Log.Info("[InstrumentMonitorController.processCommandAddChart] Start.");
            // The dialog opens only when the layout can take another chart; the Finish entry is
            // logged only in that case.
            if (AnalyticsLayout.CanAddChart())
            {
                AnalyticsController.IcDialogLauncher.LaunchAddChartDialog(_symbolSupervisorAdapter.SymbolSpecification.ProposedSymbol,
                    /* showSettingsOnLaunch: */ false);
                Log.Info("[InstrumentMonitorController.processCommandAddChart] Finish.");
            }
        }

        private void processCommandModifyChart(MonitorContextData contextData)
        {
            Log.Info("[InstrumentMonitorController.processCommandModifyChart] Start.");
            QUAREVIAUtils.VerifyNotNull(contextData.HasChartInfo, "contextData.HasChartInfo");
            // The chart to modify comes from the context's column; the symbol is the tracked one's
            // proposed text.
            AnalyticsController.IcDialogLauncher.LaunchModifyChartDialog(contextData.ChartId, _symbolSupervisorAdapter.SymbolSpecification.ProposedSymbol,
                /* showSettingsOnLaunch: */ false);
                Log.Info("[InstrumentMonitorController.processCommandModifyChart] Finish.");
        }

        private void processCommandSelectConditions()
        {
            // Uses the concrete analytics controller kept in its own field.
            _instrumentMonitorAnalyticsController.LaunchIndicatorModificationDialog();
        }

        private void processCommandAddAlerts(IEnumerable<MonitorContextData> multiContextData, bool toUseOutputs)
        {
            // Indicators are grouped by (symbol, chart) so that alerts can be added per chart in
            // one call at the end.
            IDictionary<Pair<SymbolId, ChartId>, IList<IndicatorData>> indicatorsToAddAlertsFor = new Dictionary<Pair<SymbolId, ChartId>, IList<IndicatorData>>();
            SymbolId symbolId = _symbolSupervisorAdapter.SymbolId;

            foreach (MonitorContextData contextData in multiContextData)
            {
                // The context must match one of these flag combinations exactly; any other
                // combination fails the Verify. Header-row contexts take one row across all
                // columns, Table takes every cell, a header column takes one column across all
                // rows, and cell contexts take a single cell; for example a header column with
                // ColumnId 2 in a 5-row table makes 5 calls for column 2.
                switch (contextData.ContextInfo.Context)
                {
                    case MonitorContext.Header | MonitorContext.Row:
                    case MonitorContext.Header | MonitorContext.Parameters:
                    case MonitorContext.Header | MonitorContext.Parameters | MonitorContext.LayoutIsLocked:
                    case MonitorContext.Header | MonitorContext.Row | MonitorContext.LayoutIsLocked:
                    case MonitorContext.Header | MonitorContext.Row | MonitorContext.Parameters | MonitorContext.LayoutIsLocked:
                        {
                            for (int columnIndex = 0; columnIndex < _virtualTable.ColumnsCount; ++columnIndex)
                            {
                                int rowIndex = contextData.ContextInfo.RowId.Value;

                                addIndicatorForAlerts(symbolId, columnIndex, rowIndex, toUseOutputs, indicatorsToAddAlertsFor);
                            }
                        }
                        break;
                    case MonitorContext.Table:
                    case MonitorContext.Header | MonitorContext.Column | MonitorContext.Row | MonitorContext.Parameters:
                        {
                            for (int columnIndex = 0; columnIndex < _virtualTable.ColumnsCount; ++columnIndex)
                            {
                                for (int rowIndex = 0; rowIndex < _virtualTable.RowsCount; ++rowIndex)
                                {
                                    addIndicatorForAlerts(symbolId, columnIndex, rowIndex, toUseOutputs, indicatorsToAddAlertsFor);
                                }
                            }
                        }
                        break;
                    case MonitorContext.Header | MonitorContext.Column:
                        {
                            int columnIndex = contextData.ContextInfo.ColumnId.Value;
                            for (int rowIndex = 0; rowIndex < _virtualTable.RowsCount; ++rowIndex)
                            {
                                addIndicatorForAlerts(symbolId, columnIndex, rowIndex, toUseOutputs, indicatorsToAddAlertsFor);
                            }
                        }
                        break;
                    case MonitorContext.Cell | MonitorContext.Row:
                    case MonitorContext.Cell | MonitorContext.Parameters:
                        {
                            int columnIndex = contextData.ContextInfo.ColumnId.Value;
                            int rowIndex = contextData.ContextInfo.RowId.Value;

                            addIndicatorForAlerts(symbolId, columnIndex, rowIndex, toUseOutputs, indicatorsToAddAlertsFor);
                        }
                        break;
                    default:
                        QUAREVIAUtils.Verify(false, "Wrong monitor context {0} is provided.", contextData.ContextInfo.Context);
                        break;
                }
            }

            // All groups collected across every context are passed to the base in a single call.
            AddIndicatorsAlerts(indicatorsToAddAlertsFor, toUseOutputs);
        }

        private void addIndicatorForAlerts(SymbolId symbolId, int columnIndex, int rowIndex, bool toUseOutputs, IDictionary<Pair<SymbolId, ChartId>, IList<IndicatorData>> indicatorsToAddAlertsFor)
        {
            // Cells not enabled for the chosen alert type are skipped; the rest are grouped under
            // their column's chart, so cells of different columns sharing a chart fall into one
            // list.
            IVirtualTableColumn column = _virtualTable.GetColumn(columnIndex);
            IVirtualTableRow row = _virtualTable.GetRow(rowIndex);
            if (!row.IsCellEnabledForAlerts(columnIndex, toUseOutputs))
            {
                return;
            }

            IList<IndicatorData> indicators;
            Pair<SymbolId, ChartId> key = new Pair<SymbolId, ChartId>(symbolId, column.ChartId);
            // The list for a (symbol, chart) key is created on first use and reused for later
            // cells.
            if (!indicatorsToAddAlertsFor.TryGetValue(key, out indicators))
            {
                indicators = new List<IndicatorData>();
                indicatorsToAddAlertsFor.Add(key, indicators);
            }

            IVirtualTableCell cell = row[columnIndex];
            indicators.Add(cell.Indicator);
        }

        /// <summary>
        /// Returns null when the context has no row id, which GetContextData treats as "no row".
        /// </summary>
        private IVirtualTableRow getRow(MonitorContextInfo contextInfo)
        {
            IVirtualTableRow row = null;
            if (contextInfo.RowId.HasValue)
            {
                row = _virtualTable.GetRow(contextInfo.RowId.Value);
            }
            return row;
        }

        /// <summary>
        /// Returns null when the context has no column id.
        /// </summary>
        private IVirtualTableColumn getColumn(MonitorContextInfo contextInfo)
        {
            IVirtualTableColumn column = null;
            if (contextInfo.ColumnId.HasValue)
            {
                column = _virtualTable.GetColumn(contextInfo.ColumnId.Value);
            }
            return column;
        }

        /// <summary>
        /// The Header, Row and Parameters context makes GetContextData return the row's own
        /// indicator, which is what RemoveIndicator expects for each pending row.
        /// </summary>
        private MonitorContextData getRowContextData(IVirtualTableRow vRow)
        {
            MonitorContextInfo info = new MonitorContextInfo();
            info.Context = MonitorContext.Header | MonitorContext.Row | MonitorContext.Parameters;
            info.RowId = vRow.Index;
            return GetContextData(info);
        }

        /// <summary>
        /// These handlers must match unsubscribeFromEvents one for one, or Dispose would leave
        /// handlers attached.
        /// </summary>
        private void subscribeToEvents()
        {
            SymbolResolver.ExpressionRemoved += onExpressionRemoved;
            QFormulaManager.CustomSymbolChanged += onCustomObjectManagerCustomSymbolChanged;

            _instrumentMonitorControl.KeyPressed += instrumentMonitorControlKeyPressed;
            _instrumentMonitorControl.CollapsedChanged += handleCollapsedChanged;
            _instrumentMonitorControl.RowsDropped += instrumentMonitorControlRowsDropped;
        }

        private void unsubscribeFromEvents()
        {
            // Mirrors subscribeToEvents exactly.
            SymbolResolver.ExpressionRemoved -= onExpressionRemoved;
            QFormulaManager.CustomSymbolChanged -= onCustomObjectManagerCustomSymbolChanged;

            _instrumentMonitorControl.KeyPressed -= instrumentMonitorControlKeyPressed;
            _instrumentMonitorControl.CollapsedChanged -= handleCollapsedChanged;
            _instrumentMonitorControl.RowsDropped -= instrumentMonitorControlRowsDropped;
        }

        private void removePendingIndicators()
        {
            // Returns early so data layout notifications are not suspended when nothing is
            // pending.
            if (!_virtualTableController.HasPendingRowsToRemove)
            {
                return;
            }

            try
            {
                // Removal runs in rounds until no rows are pending, because each round's structure
                // refresh may mark more rows; layout notifications stay suspended for all rounds
                // and are resumed in the finally block even if a round throws.
                SuspendDataLayoutChanged();

                while (_virtualTableController.HasPendingRowsToRemove)
                {
                    removeNextPendingIndicators();
                }
            }
            finally
            {
                ResumeDataLayoutChanged(false);
            }
        }

        private void removeNextPendingIndicators()
        {
            List<MonitorContextData> indicatorsToRemove = new List<MonitorContextData>();
            // All rows pending in this round are removed with one RemoveIndicator command, and the
            // structure is then refreshed so the controller recomputes what is still pending.
            foreach (IVirtualTableRow vRow in _virtualTableController.PendingRowsToRemove)
            {
                MonitorContextData contextData = getRowContextData(vRow);
                indicatorsToRemove.Add(contextData);
            }

            base.ProcessCommand(MonitorCommand.RemoveIndicator, indicatorsToRemove);

            _virtualTableController.RefreshStructure();
        }

        private void replaceThermometerSymbol(SymbolSpecification symbolSpecification)
        {
            // The old subscription is always dropped; a new one is made only for a resolved
            // specification, so an in-progress or unresolved symbol leaves the thermometer
            // unsubscribed.
            _thermometerOutput.Unsubscribe();
            if (symbolSpecification.ResolveState == ResolveState.Resolved)
            {
                _thermometerOutput.SetSymbol(symbolSpecification);
                _thermometerOutput.Subscribe();
            }
        }

        private void instrumentMonitorControlKeyPressed(object sender, DataEventArgs<char> e)
        {
            // A character typed into the control opens the symbol entry prefilled with that
            // character.
            char keyChar = e.Data;
            ShowSymbolEntryControl(keyChar.ToString());
        }

        private void instrumentMonitorControlRowsDropped(object sender, DataEventArgs<RowsDragDropInfo> e)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(e, "e");
            QUAREVIAUtils.VerifyArgumentNotNull(e.Data.Rows, "e.Data.Rows");

            // We support an ability to add guest studies on top level and sub-study levels.
            // Guest studies are always contained only at the 1st row.
            // However, mere indicator could be sub-study of a guest study.
            // Fortunately we end up with correct and consistent behavior by treating top level differently from other cases.
            int newParentRowIndex = e.Data.NewParentRow == null
                ? -1    // Same as IVirtualTable.TopLevelRowIndex, but still
                : e.Data.NewParentRow.Index;
            // The indices of the dropped rows are passed with the new parent index (-1 when
            // dropped at top level) and the new first node index, and the table re-parents them.
            List<int> rowsIds = new List<int>();
            foreach (IVirtualTableRowUI row in e.Data.Rows)
            {
                rowsIds.Add(row.Index);
            }

            _virtualTable.ChangeParentRow(rowsIds, newParentRowIndex, e.Data.NewFirstNodeIndex);
        }

        private void handleCollapsedChanged(object sender, DataEventArgs<IVirtualTableRowUI> e)
        {
            IVirtualTableRowUI row = e.Data;
            QUAREVIAUtils.VerifyArgumentNotNull(row, "row");
            // Collapse changes made in the UI are passed to the table for the row's index.
            _virtualTable.ChangeRowCollapsedState(row.Index, false);
        }

        private void serializeRecentVersion(IBitWriter archive)
        {
            // Written in the order that deserializeVersion2 reads back: base, table controller,
            // control.
            base.Serialize(archive);
            _virtualTableController.Serialize(archive);
            _instrumentMonitorControl.Serialize(archive);
        }

        private void deserializeVersion0(IBitReader archive)
        {
            // Version 0 has no table-controller state; the structure and data are rebuilt from
            // analytics after the base state is read.
            deserializeFacade(archive);

            _virtualTableController.RefreshStructure();
            _virtualTableController.RefreshData();

            // After the control state comes a count followed by one collapsed flag per row; a row
            // is toggled only when its current state differs. Flags beyond the current row count
            // are still read, to keep the stream position, but ignored; for example a count of 3
            // against a 2-row table reads three flags and uses two.
            _instrumentMonitorControl.Deserialize(archive);
            int numberOfColoredRows = (int)archive.ReadUInt(32);
            for (int i = 0; i < numberOfColoredRows; ++i)
            {
                bool isCollapsed = archive.ReadBool();
                if (i < _virtualTable.RowsCount && _virtualTable.GetRow(i).IsCollapsed != isCollapsed)
                {
                    _virtualTable.ChangeRowCollapsedState(i, true);
                }
            }

            // Actually the active symbol has already been resolved from MonitorControllerBase._symbolToResolveIds
            // But this fix is harmless and could be useful in case _symbolToResolveIds does not contain
            // active symbol in some cases
            resolveActiveSymbol();
        }

        private void deserializeVersion1(IBitReader archive)
        {
            // Unlike version 0, version 1 restores the table controller from the stream.
            deserializeFacade(archive);

            _virtualTableController.Deserialize(archive);

            _instrumentMonitorControl.Deserialize(archive);

            // Actually the active symbol has already been resolved from MonitorControllerBase._symbolToResolveIds
            // But this fix is harmless and could be useful in case _symbolToResolveIds does not contain
            // active symbol in some cases
            resolveActiveSymbol();
        }

        private void deserializeVersion2(IBitReader archive)
        {
            // The version byte was already consumed by Deserialize, so the base state starts at
            // the current position. The symbol must be in the in-progress state and the
            // thermometer set up before the table controller reads its state.
            base.Deserialize(archive);

            switchSymbolToInProgressState();
            initializeThermometer();

            _virtualTableController.Deserialize(archive);

            _instrumentMonitorControl.Deserialize(archive);

            // Actually the active symbol has already been resolved from MonitorControllerBase._symbolToResolveIds
            // But this fix is harmless and could be useful in case _symbolToResolveIds does not contain
            // active symbol in some cases
            resolveActiveSymbol();
        }

        private void deserializeFacade(IBitReader archive)
        {
            // The byte is peeked, so for versions below the merged one the base reads its state
            // from the current position, including that byte.
            byte version = archive.PeekByte();
            Log.Info("[InstrumentMonitorController.deserializeFacade] Started. Version: {0}.", version);

            if (version < FACADE_MERGED_SERIALIZATION_VERSION)
            {
                // First 2 versions of this class serializer went thru MonitorControllerBase ones.
                base.Deserialize(archive);
                switchSymbolToInProgressState();
                initializeThermometer();
            }
            else
            {
                // Newer versions have facade version in their header and deserialize previous content of the stream accordingly
                // In some of our rollback scenarios the working versions of MonitorControllerBase and this class cannot be succeeded/paired with each other.
                archive.ReadByte();

                // The merged version restores the base in the same way as deserializeVersion2.
                if (version == FACADE_MERGED_SERIALIZATION_VERSION)
                {
                    base.Deserialize(archive);
                    switchSymbolToInProgressState();
                    initializeThermometer();
                }
                else
                {
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.", version, GetType());
                }

                Log.Info("[InstrumentMonitorController.deserializeFacade] Finished.");
            }
        }

        private void initializeThermometer()
        {
            // Relies on the base state having restored at least one symbol; the first id is taken
            // as the tracked symbol.
            SymbolId symbolId = SymbolSupervisor.GetSymbolIds()[0];
            SymbolSpecification symbolSpecification = SymbolSupervisor.GetSymbolSpecification(symbolId);
            if (symbolSpecification.ResolveState == ResolveState.Resolved)
            {
                _thermometerOutput.SetSymbol(symbolSpecification);
                _thermometerOutput.Subscribe();
            }
        }

        private void switchSymbolToInProgressState()
        {
            // Uses the same first-symbol rule as initializeThermometer.
            SymbolId symbolId = SymbolSupervisor.GetSymbolIds()[0];
            SymbolSupervisor.SwitchToInProgressState(symbolId);
        }

        private void processSymbolEntryResult(DialogResult dialogResult, string symbolToResolve, Keys modifierKeys)
        {
            string trimmedSymbol = null;
            // A null result (for example from a cancelled entry) stays null and fails the test
            // below.
            if (symbolToResolve != null)
            {
                trimmedSymbol = symbolToResolve.Trim();
            }

            bool isSameSymbol = string.Equals(trimmedSymbol, _symbolSupervisorAdapter.SymbolSpecification.ProposedSymbol, StringComparison.InvariantCulture);
            bool isFailed = _symbolSupervisorAdapter.SymbolSpecification.ResolveState == ResolveState.Unresolved;
            // Only an accepted, non-empty entry proceeds, and only if it differs from the current
            // proposed symbol or the current one failed to resolve; retyping a symbol that failed
            // retries it, while retyping a resolved one does nothing.
            if (dialogResult == DialogResult.OK && !string.IsNullOrEmpty(trimmedSymbol) && (!isSameSymbol || isFailed))
            {
                OnSymbolUpdated(symbolToResolve);
                SymbolId symbolIdToResolve = resolveSymbol(symbolToResolve, null, null);

                // The id is queued as pending resolution in the base after the resolve request is
                // issued.
                AddSymbolToPendingResolveSymbols(symbolIdToResolve);

                // Last symbol has been changed. Indicate that this monitor component has been modified!
                OnHasBeenModified();
            }
        }

        private void resolveActiveSymbol()
        {
            // Launch info is updated from the current specification before it is replaced with an
            // in-progress one below.
            _launchInfoProvider.UpdateLaunchInfoData(_symbolSupervisorAdapter.SymbolSpecification);

            resolveSymbol(_symbolSupervisorAdapter.SymbolSpecification.ProposedSymbol, null, null);
        }

        private SymbolId resolveSymbol(string symbolToResolve, Guid? qFormulaId, IList<Guid> qformulaSegmentsIds)
        {
            // The same tracked id is reused; only its specification changes. A new in-progress
            // specification replaces the current one only when they differ, and the structure
            // refresh then runs with modification notifications suppressed. The table, title and
            // column metadata are updated and the resolver is called in every case; the outcome
            // arrives later in OnExpressionResolved.
            SymbolId symbolId = _symbolSupervisorAdapter.SymbolId;
            SymbolSpecification newSymbolSpecification = SymbolSpecification.CreateInState(symbolToResolve, ResolveState.InProgress, qFormulaId, qformulaSegmentsIds, 0, false);
            if (!_symbolSupervisorAdapter.SymbolSpecification.Equals(newSymbolSpecification))
            {
                ReplaceSymbol(symbolId, newSymbolSpecification);

                _suspendStructureUpdateNotification = true;
                _virtualTableController.RefreshStructure();
                _suspendStructureUpdateNotification = false;
            }

            _virtualTable.SymbolSpecification = newSymbolSpecification;
            _titleProvider.UpdateSymbol(symbolToResolve);
            _virtualTable.UpdateColumnsMetadata();
            SymbolResolver.Resolve(symbolId, symbolToResolve);
            return symbolId;
        }
        #endregion

        #region Event Handlers

        private void onCustomObjectManagerCustomSymbolChanged(
            object sender,
            DataEventArgs<TypedPair<SymbolId, string>> e)
        {
            SymbolId symbolId = e.Data.First;
            SymbolId trackedSymbolId = _symbolSupervisorAdapter.SymbolId;
            // Only the tracked symbol can change; the new text is resolved while keeping the
            // current QFormula ids.
            QUAREVIAUtils.Verify(symbolId == trackedSymbolId, "Unexpected symbol id is changed.");

            SymbolSpecification currentSymbolSpecification = _symbolSupervisorAdapter.SymbolSpecification;
            resolveSymbol(e.Data.Second, currentSymbolSpecification.QFormulaId, currentSymbolSpecification.QFormulaSegmentsIds);
        }

        private void onExpressionRemoved(object sender, DataEventArgs<SymbolId> e)
        {
            SymbolId symbolId = e.Data;
            SymbolId trackedSymbolId = _symbolSupervisorAdapter.SymbolId;
            // The removed expression must be the tracked one; the same proposed text is resolved
            // again with the current QFormula ids.
            QUAREVIAUtils.Verify(symbolId == trackedSymbolId, "Unexpected symbol id is changed.");

            SymbolSpecification currentSymbolSpecification = _symbolSupervisorAdapter.SymbolSpecification;
            resolveSymbol(currentSymbolSpecification.ProposedSymbol, currentSymbolSpecification.QFormulaId, currentSymbolSpecification.QFormulaSegmentsIds);
        }
        #endregion
    }
}
