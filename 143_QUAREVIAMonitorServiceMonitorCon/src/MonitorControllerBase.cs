/*
 * Connects a monitor control to symbol tracking, symbol resolution, Q formula management and an
 * analytics controller that each subclass supplies, and turns user commands into dialogs or layout
 * changes. The constructor builds the symbol supervisor, resolver and formula manager. A subclass
 * must assign AnalyticsController, and also AnalyticsLayout and AlertManager where they are used,
 * before calling Initialize, which subscribes to control, enablement, resolver, refresh and
 * analytics events. Control commands arrive as CommandExecutionRequested, are turned into context
 * data and are dispatched by ProcessCommand. Every structural change funnels into
 * ProcessDataLayoutChanged, which a nesting suspend counter can hold off. Serialization writes a
 * version byte and then the analytics controller and the symbol supervisor, and deserialization
 * picks an archive format from that byte.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Service.PriceFormattingContract;
using QUAREVIA.Framework.UI.Controls.Autosuggest;
using QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.UI.AccessoriesContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;
using QUAREVIA.Monitor.Service.MonitorController.CellSleeping;
using QUAREVIA.Monitor.Service.MonitorController.SymbolResolver;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.Resources;
using QUAREVIA.Monitor.Model.StudyManagerSupervisor;
using Color = System.Drawing.Color;

namespace QUAREVIA.Monitor.Service.MonitorController
{
	#region Internal type MonitorControllerBase

	internal abstract class MonitorControllerBase : IMonitorController
	{
		#region Private fields

		/// <summary>
		/// First version number this class writes itself; a leading byte below this value means the
		/// archive starts directly with analytics controller data and carries no version of its
		/// own.
		/// </summary>
		private const byte OWN_VERSION_INTRODUCED_VERSION = 2;
		/// <summary>
		/// Version written by Serialize; Deserialize accepts this value and
		/// OWN_VERSION_INTRODUCED_VERSION.
		/// </summary>
		private const byte SERIALIZATION_VERSION = 3;

		private readonly IStudyFactory _studyFactory;
		private readonly IMonitorControl _monitorControl;
		/// <summary>
		/// Nesting depth of SuspendDataLayoutChanged calls; ProcessDataLayoutChanged returns at
		/// once while this is above zero.
		/// </summary>
		private int _suspendCount;
		private readonly IRefreshingManager _refreshingManager;
		/// <summary>
		/// Set by DecreaseResourcesConsumption; while true, RefreshFinished notifications from the
		/// refreshing manager do not reach RefreshData.
		/// </summary>
		private bool _isRefreshingStopped;
		/// <summary>
		/// Null while cell sleeping is disabled; created through the abstract factory in
		/// EnableCellSleeping and disposed in DisableCellSleeping.
		/// </summary>
		private CellSleepingControllerBase _cellSleepingControllerBase;

		private readonly IAutosuggestManager _symbolAutosuggestManager;
		/// <summary>
		/// Ids of symbols typed by the user that are awaiting resolution. Entries are added only
		/// while the autosuggest manager is available, and they are removed when resolution
		/// succeeds (which also adds an MRU item) or fails.
		/// </summary>
		private readonly HashSet<SymbolId> _symbolsEnteredInSymbolEntryPendingResolve = new HashSet<SymbolId>();
		#endregion Private fields

		#region Constructors

		/// <summary>
		/// Validates the dependencies and builds the components this class owns. It neither
		/// subscribes to events nor creates AnalyticsController; a subclass assigns that property
		/// and then calls Initialize.
		/// </summary>
		protected MonitorControllerBase(IMonitorControl monitorControl, IStudyFactory studyFactory,
			IRefreshingManager refreshingManager, Framework.Service.EnablementsContract.IEnablementProvider enablementProvider,
			IExpressionResolutionManager resolutionManager, IDataflowTracker dataflowTracker,
			ISynchronizeInvoke synchronizeInvoke, ISymbolAutosuggestProvider symbolAutosuggestProvider,
			IMonitorMetricReporter metricReporter, long zallaBexDocumentId)
		{
			_monitorControl = QUAREVIAUtils.EnsureArgumentNotNull(monitorControl, "monitorControl");
			_studyFactory = QUAREVIAUtils.EnsureArgumentNotNull(studyFactory, "studyFactory");
			_refreshingManager = QUAREVIAUtils.EnsureArgumentNotNull(refreshingManager, "refreshingManager");
			DataflowTracker = QUAREVIAUtils.EnsureArgumentNotNull(dataflowTracker, "dataflowTracker");
			EnablementProvider = QUAREVIAUtils.EnsureArgumentNotNull(enablementProvider, "enablementProvider");
			// metricReporter and symbolAutosuggestProvider are checked but not stored, because
			// they are used only during construction.
			QUAREVIAUtils.VerifyArgumentNotNull(metricReporter, "metricReporter");
			ZallaBexDocumentId = zallaBexDocumentId;

			// Computed once; it is shared with the symbol supervisor and used by Merge to clean
			// incoming bar build specifications.
			DefaultBarBuildSpecification = studyFactory.CreateDefaultBarBuildSpecification();
			SymbolSupervisor = new Model.SymbolSupervisor.SymbolSupervisor(studyFactory, DefaultBarBuildSpecification, metricReporter);
			SymbolResolver = new SymbolResolver.SymbolResolver(resolutionManager, synchronizeInvoke, DataflowTracker);
			// The formula manager takes the symbol supervisor, so it has to be created after it.
			QFormulaManager = QFormulaManager.Create(studyFactory, SymbolSupervisor);
			QUAREVIAUtils.VerifyArgumentNotNull(symbolAutosuggestProvider, "symbolAutosuggestProvider");
			_symbolAutosuggestManager = symbolAutosuggestProvider.GetAutosuggestManager();
		}
		#endregion Constructors

		#region Public interface

		public virtual event EventHandler<EventArgs> HasBeenModified;

		#region IMonitorController Members

		public event EventHandler<EventArgs> DataLayoutChanged;

		public event EventHandler<DataEventArgs<string>> SymbolUpdated;

		public event EventHandler<DataEventArgs<SymbolSpecification>> ExpressionResolved;

		public virtual event EventHandler<EventArgs> TitleChanged;

		public virtual event EventHandler<EventArgs> UpdateLinkedWindow;

		public event EventHandler<EventArgs> ColorPickerShowing;

		public virtual event EventHandler<EventArgs> ChartChanged;

		public event EventHandler<EventArgs> ShowPortfolioDialog;

		public abstract bool AreIndicatorParametersShown { get; set; }

		public abstract RawTitleData RawTitleData { get; }

		/// <summary>
		/// No-op by default; subclasses that support a high/low mode override it.
		/// </summary>
		public virtual void SetHighLowMode(HighLowMode highLowMode)
		{
		}

		/// <summary>
		/// The base class offers no visual parameter context and returns null.
		/// </summary>
		public virtual IMonitorVisualParametersContextHolder VisualParametersContextHolder
		{
			get { return null; }
		}

		public virtual IMonitorVisualParametersContextHolder FilteringParametersContextHolder
		{
			get { return null; }
		}

		/// <summary>
		/// Starts the analytics controller lazily before adding. RemoveStudy below does not start
		/// it first.
		/// </summary>
		public virtual void AddStudy(Guid studyTypeId)
		{
			StartAnalyticsController();
			AnalyticsController.AddStudy(studyTypeId);
		}

		public void RemoveStudy(Guid studyTypeId)
		{
			AnalyticsController.RemoveStudy(studyTypeId);
		}

		/// <summary>
		/// Q formula ids from the symbol supervisor come first, followed by the analytics
		/// controller's ids; duplicates are not removed.
		/// </summary>
		public IList<Guid> GetDioComponentsIds()
		{
			List<Guid> dioComponentsIds = new List<Guid>();
			dioComponentsIds.AddRange(DioComponentsProvider.GetQFormulaIds(SymbolSupervisor));
			dioComponentsIds.AddRange(AnalyticsController.GetDioComponentsIds());

			return dioComponentsIds;
		}

		public void SetRecalculationMode(Framework.Domain.Data.TimeSeries.RecalculationMode recalculationMode)
		{
			AnalyticsController.SetRecalculationMode(recalculationMode);
		}

		public abstract void MergeStudyManager(string symbol, IStudyManager studyManager, bool isGlobalRecalculationModeUsed);

		public abstract void SetQuoteMode(Market.Service.ColumnManagerContract.QuoteMode quoteMode);

		/// <summary>
		/// Calls nest, and each must be matched by ResumeDataLayoutChanged. The check stops the
		/// counter from overflowing at int.MaxValue.
		/// </summary>
		public void SuspendDataLayoutChanged()
		{
			QUAREVIAUtils.Verify(_suspendCount < int.MaxValue, "Can not suspend event processing. Maximum limit is reached.");
			_suspendCount++;
		}

		/// <summary>
		/// With toNotifyUI, custom objects and formulas are resynchronized on every resume, but
		/// ProcessDataLayoutChanged acts only once the count reaches zero. Example: two suspends
		/// give a count of 2; the first Resume(true) drops it to 1 and syncs without events, and
		/// the second drops it to 0 and runs the full refresh. Without toNotifyUI, only
		/// DataLayoutChanged is raised at zero, with no model refresh and no chart, modified or
		/// cell sleeping updates.
		/// </summary>
		public void ResumeDataLayoutChanged(bool toNotifyUI = true)
		{
			QUAREVIAUtils.Verify(_suspendCount > 0, "Can not resume event processing. It is not suspended.");
			_suspendCount--;
			if (toNotifyUI)
			{
				AnalyticsController.SynchronizeCustomObjects();
				QFormulaManager.SynchronizeQFormula();
				ProcessDataLayoutChanged();
			}
			else if (_suspendCount == 0)
			{
				OnDataLayoutChanged();
			}
		}

		public abstract void ChangeOrCreateChart(Guid chartType);

		public abstract LaunchInfoData GetCurrentLaunchInfoData();

		public abstract Guid GetSelectedColumnChartType();

		public abstract void SetupDefaultView(string symbol, DefaultViewSettings defaultViewSettings);

		public abstract void ApplySymbol(string symbol);

		/// <summary>
		/// Stores the flag and adjusts the resolution delay, then calls the refresh handler
		/// directly. When toDecrease is false, RefreshData runs immediately; when it is true, the
		/// handler does nothing.
		/// </summary>
		public void DecreaseResourcesConsumption(bool toDecrease)
		{
			_isRefreshingStopped = toDecrease;
			SymbolResolver.ChangeResolutionDelay(toDecrease);

			onRefreshingManagerRefreshFinished(_refreshingManager, EventArgs.Empty);
		}

		/// <summary>
		/// Disposes any existing sleeping controller first, so at most one exists at a time.
		/// </summary>
		public void EnableCellSleeping(int invisibilitySleepingSeconds)
		{
			DisableCellSleeping();

			_cellSleepingControllerBase = CreateCellSleepingController(invisibilitySleepingSeconds);
		}

		public void DisableCellSleeping()
		{
			if (_cellSleepingControllerBase != null)
			{
				_cellSleepingControllerBase.Dispose();
				_cellSleepingControllerBase = null;
			}
		}

		public void OnQFormulaDisplayFormatChanged()
		{
			QFormulaManager.OnQFormulaDisplayFormatChanged();
		}

		public void SetZallaBexDocumentId(long zallaBexDocumentId)
		{
			ZallaBexDocumentId = zallaBexDocumentId;
		}

		public abstract void OnSyntheticStrategyColorChanged();

		#region IArchiveSerializable Members

		/// <summary>
		/// Writes the version byte, the analytics controller and then the symbol supervisor;
		/// deserializeVersion3 reads them back in the same order.
		/// </summary>
		public virtual void Serialize(IBitWriter archive)
		{
			Log.Debug("[MonitorControllerBase.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

			archive.WriteByte(SERIALIZATION_VERSION);
			archive.Serialize(AnalyticsController);
			archive.Serialize(SymbolSupervisor);
			Log.Debug("[MonitorControllerBase.Serialize] Finished.");
		}

		public virtual void Deserialize(IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

			// The version is only peeked, so the unversioned path receives the archive from its
			// first byte. A leading 0 or 1 goes to deserializeUnversioned; 2 or 3 go to
			// deserializeVersioned, which reads the byte itself.
			var versionNumber = archive.PeekByte();
			Log.Info("[MonitorControllerBase.Deserialize] Started. Version: {0}.", versionNumber);

			if (versionNumber < OWN_VERSION_INTRODUCED_VERSION)
			{
				deserializeUnversioned(archive);
			}
			else
			{
				deserializeVersioned(archive);
			}

			Log.Info("[MonitorControllerBase.Deserialize] Finished.");
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Unsubscribing first detaches the event handlers before the components they call into are
		/// disposed.
		/// </summary>
		public virtual void Dispose()
		{
			unsubscribeFromEvents();

			SymbolResolver.Dispose();
			AnalyticsController.Dispose();
			QFormulaManager.Dispose();
			SymbolSupervisor.Dispose();
		}

		#endregion
		#endregion
		#endregion Public interface

		#region Protected implementation
		protected IBarBuildSpecification DefaultBarBuildSpecification { get; private set; }

		/// <summary>
		/// Not assigned in this class. subscribeToEvents, Dispose and most commands dereference it,
		/// so a subclass must set it before Initialize.
		/// </summary>
		protected AnalyticsControllerBase AnalyticsController { get; set; }

		#region MonitorControllerBase Members

		#region Private implementation
		protected QFormulaManager QFormulaManager { get; private set; }

		/// <summary>
		/// Source of the available alert counts and target of the add calls in AddPriceAlerts and
		/// AddIndicatorsAlerts; subclasses assign it.
		/// </summary>
		protected IcAlertManager AlertManager { get; set; }

		protected Model.SymbolSupervisor.SymbolSupervisor SymbolSupervisor { get; private set; }

		/// <summary>
		/// Consulted for capacity: CanAddSymbols and CanAddChart in Merge, and CanAddChart in
		/// AddChart.
		/// </summary>
		protected IAnalyticsLayout AnalyticsLayout { get; set; }

		protected SymbolResolver.SymbolResolver SymbolResolver { get; private set; }

		protected Framework.Service.EnablementsContract.IEnablementProvider EnablementProvider { get; private set; }

		protected IDataflowTracker DataflowTracker { get; private set; }

		protected long ZallaBexDocumentId { get; private set; }

		protected abstract CellSleepingControllerBase CreateCellSleepingController(int invisibilitySleepingSeconds);

		protected static void DisposeIfNotNull(IDisposable disposable)
		{
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		/// <summary>
		/// A resolved symbol adds an MRU item only when autosuggest is available and the symbol was
		/// pending; the Remove call inside the guard both tests for and clears the pending entry. A
		/// failed resolution just drops the entry, and other states leave the set untouched.
		/// </summary>
		protected virtual void OnExpressionResolved(SymbolSpecification symbolSpecification,
			SymbolResolvedEventArgs e)
		{
			switch (symbolSpecification.ResolveState)
			{
				case ResolveState.Resolved when _symbolAutosuggestManager.Available && _symbolsEnteredInSymbolEntryPendingResolve.Remove(e.SymbolId):
					_symbolAutosuggestManager.AddMruItem(symbolSpecification.ProposedSymbol);
					break;
				case ResolveState.Unresolved:
					_symbolsEnteredInSymbolEntryPendingResolve.Remove(e.SymbolId);
					break;
			}
		}

		/// <summary>
		/// Hook used by Merge to create a new symbol; by default it delegates to the symbol
		/// supervisor.
		/// </summary>
		protected virtual SymbolId AddSymbolInInitialState(string symbol, IBarBuildSpecification barBuildSpecification)
		{
			return SymbolSupervisor.AddSymbolInInitialState(symbol, barBuildSpecification);
		}

		/// <summary>
		/// Called by Merge right after a new symbol is added; no-op by default.
		/// </summary>
		protected virtual void AddPriceRelatedOutput(SymbolId symbolId, SymbolSpecification symbolSpecification)
		{
		}

		protected abstract IList<SymbolId> GetResolvedSymbolIds();

		protected abstract void RefreshModelStructure();

		protected abstract void UpdateAlertEnablements();

		protected abstract SymbolSpecification GetSymbolSpecification(SymbolId symbolId);

		/// <summary>
		/// The base result carries only the raw context info; overrides fill in the symbol, chart
		/// and indicator data that the commands check.
		/// </summary>
		protected virtual MonitorContextData GetContextData(MonitorContextInfo contextInfo)
		{
			return new MonitorContextData { ContextInfo = contextInfo };
		}

		/// <summary>
		/// Nothing opens without a symbol. Without indicator data the study position is null, so
		/// the view is requested for the chart and symbol alone.
		/// </summary>
		protected virtual void OpenDefaultDoubleClickView(MonitorContextData contextData)
		{
			if (contextData.SymbolId == null)
			{
				return;
			}

			StudyPositionInTree studyPosition = contextData.IndicatorData.HasValue ? contextData.IndicatorData.Value.StudyPositionInTree : null;

			AnalyticsController.ActivateOrLaunchNewDoubleClickView(ZallaBexDocumentId, contextData.ChartId, studyPosition, contextData.SymbolId);
		}

		/// <summary>
		/// Returns false only for an unrecognized command. Listed commands return true, including
		/// those that did nothing and those that failed with InvalidOperationException.
		/// Single-target commands use the first context, while alert and RemoveIndicator commands
		/// use all of them.
		/// </summary>
		protected virtual bool ProcessCommand(MonitorCommand command, IEnumerable<MonitorContextData> affectedContexts)
		{
			try
			{
				// An empty context sequence fails this check before any command runs.
				QUAREVIAUtils.Verify(!CollectionsUtil.IsEmpty(affectedContexts), "Number of contexts to execute command should be greater than zero!");

				MonitorContextData contextData = CollectionsUtil.GetElement(affectedContexts, 0);

				switch (command)
				{
						#region Add alerts
					case MonitorCommand.AddAlert:
					case MonitorCommand.AlertUsingCellEntity:
						processCommandAddPriceAlerts(affectedContexts, false);
						return true;

					case MonitorCommand.CopyAlert:
					case MonitorCommand.AlertUsingCurrentSettings:
						processCommandAddPriceAlerts(affectedContexts, true);
						return true;
					#endregion Add alerts

					#region Set Color

					case MonitorCommand.SetColor:
						processCommandSetIndicatorColor(contextData);
						return true;

					#endregion

					#region Open Portfolio dialog

					case MonitorCommand.OpenPortfolioDialog:
						openPortfolioDialog();
						return true;

					#endregion

					#region Manage symbols

					case MonitorCommand.EditSymbolUsingBarBuildSpecification:
						processCommandModifySymbolBarBuildSpecification(contextData);
						return true;

					#endregion

					#region Manage studies

					case MonitorCommand.ModifyStudy:
						processCommandModifyStudy(contextData);
						return true;

					case MonitorCommand.ModifySelected:
					case MonitorCommand.ModifyAll:
						processCommandModifyAllStudyParameters(contextData);
						return true;

					case MonitorCommand.RemoveIndicator:
						processCommandRemoveIndicator(affectedContexts);
						return true;

					case MonitorCommand.RemoveStudies:
						processCommandRemoveStudies();
						return true;

					case MonitorCommand.AddStudyOnStudy:
						processCommandAddStudyOnStudy(contextData);
						return true;

					case MonitorCommand.AddStudyOnRoot:
						ProcessCommandAddStudyOnRoot();
						return true;

					case MonitorCommand.RemoveChart:
						processCommandRemoveChart(contextData);
						return true;

					#endregion

					#region Manage conditions

					case MonitorCommand.ModifyIndicatorCell:
						processCommandModifyIndicatorCell(contextData);
						return true;

					case MonitorCommand.SelectConditions:
						ProcessCommandSelectConditions(contextData);
						return true;

					case MonitorCommand.MarkItSelectConditions:
						processCommandSelectConditionsForMarkingStudy(contextData);
						return true;

					#endregion

					#region Convert to Chart

					case MonitorCommand.ConvertToChart:
						processCommandConvertStudyManagerToChartView(contextData);
						return true;

					case MonitorCommand.ConvertIndicatorCellToChart:
						processCommandConvertIndicatorCellToChartView(contextData);
						return true;

					case MonitorCommand.OpenDoubleClickDefaultView:
						processCommandOpenDefaultDoubleClickView(contextData);
						return true;

					#endregion

					#region Not implemented commands

					// These commands are reported as handled but perform no action here.
					case MonitorCommand.AddTableRow:
					case MonitorCommand.AddTableHeading:
					case MonitorCommand.DeleteTableRows:
					case MonitorCommand.TableSharing:
					case MonitorCommand.ApplyTemplate:
					case MonitorCommand.SaveTemplate:
					case MonitorCommand.EditSymbolUsingSymbolString:
						return true;

					#endregion

					case MonitorCommand.SetConditionValue:
						processCommandSetConditionSymbol(contextData);
						return true;

					case MonitorCommand.ModifyFormula:
						processCommandModifyFormula(contextData);
						return true;

					default:
						//unknown command
						return false;
				}
			}
			catch (InvalidOperationException exc)
			{
				// An InvalidOperationException from a command is logged and still reported as
				// handled; other exception types propagate to the caller.
				Log.Error(exc, "Error occuder on user command processing.");
				return true;
			}
		}

		protected virtual void ProcessModelDataChanged()
		{
		}

		protected virtual void OnHasBeenModified()
		{
			EventsHelper.InvokeEventHandler(HasBeenModified, this, EventArgs.Empty);
		}

		/// <summary>
		/// By default a layout change in the control simply marks the monitor as modified.
		/// </summary>
		protected virtual void OnMonitorControlLayoutModified()
		{
			OnHasBeenModified();
		}

		/// <summary>
		/// An empty chart type is rejected; when the layout cannot take another chart, the request
		/// is silently dropped.
		/// </summary>
		protected virtual void AddChart(Guid chartType)
		{
			QUAREVIAUtils.VerifyArgument(!chartType.Equals(Guid.Empty), "chartType");
			if (AnalyticsLayout.CanAddChart())
			{
				AnalyticsController.AddChart(chartType);
			}
		}

		/// <summary>
		/// Starts the analytics controller first because the dialog launcher belongs to it.
		/// </summary>
		protected virtual void ProcessCommandAddStudyOnRoot()
		{
			Log.Info("[MonitorControllerBase.ProcessCommandAddStudyOnRoot] Start.");
			StartAnalyticsController();
			AnalyticsController.IcDialogLauncher.LaunchAddStudyDialog();
			Log.Info("[MonitorControllerBase.ProcessCommandAddStudyOnRoot] Finish.");
		}

		/// <summary>
		/// Opens the condition dialog for the symbol and chart with empty indicator data, unlike
		/// the MarkIt command handler, which passes the selected indicator.
		/// </summary>
		protected virtual void ProcessCommandSelectConditions(MonitorContextData contextData)
		{
			Log.Info("[MonitorControllerBase.ProcessCommandSelectConditions] Start.");
			StartAnalyticsController();
			var symbolId = contextData.SymbolId;
			AnalyticsController.IcDialogLauncher.LaunchModificationDialog(ModificationDialogTypes.MarkItConditionsDialog,
				symbolId, contextData.ChartId, IndicatorData.Empty);
			Log.Info("[MonitorControllerBase.ProcessCommandSelectConditions] Finish.");
		}
		#endregion Private implementation

		#region Protected members

		/// <summary>
		/// Called by subclasses once AnalyticsController is assigned; it subscribes to events and
		/// then applies the initial alert enablements.
		/// </summary>
		protected void Initialize()
		{
			subscribeToEvents();
			UpdateAlertEnablements();
		}

		/// <summary>
		/// The supervisor's result is passed on to the analytics controller, and then custom
		/// objects and formulas are resynchronized. No layout events are raised here.
		/// </summary>
		protected virtual bool ReplaceSymbol(SymbolId symbolId, SymbolSpecification symbolSpecification)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(symbolId, "symbolId");
			QUAREVIAUtils.VerifyArgumentNotNull(symbolSpecification, "symbolSpecification");

			var result = SymbolSupervisor.ReplaceSymbol(symbolId, symbolSpecification);

			AnalyticsController.ReplaceSymbol(symbolId, result);
			AnalyticsController.SynchronizeCustomObjects();
			QFormulaManager.SynchronizeQFormula();

			return result;
		}

		protected virtual void OnEnablementChanged(object sender, EventArgs e)
		{
			UpdateAlertEnablements();
		}

		/// <summary>
		/// The model structure is rebuilt before any event is raised, so DataLayoutChanged handlers
		/// see the new structure. Chart changed, modified and cell sleeping updates follow.
		/// </summary>
		protected void ProcessDataLayoutChanged()
		{
			if (_suspendCount > 0)
			{
				return;
			}

			RefreshModelStructure();
			OnDataLayoutChanged();
			OnChartChanged();
			OnHasBeenModified();
			PostUpdateCellSleepingModel();
		}

		/// <summary>
		/// The study manager produced by the analytics controller is merged in global recalculation
		/// mode and disposed here. The result is null when the symbol was already present or the
		/// layout had no room for it.
		/// </summary>
		protected SymbolId SetupDefaultLayout(string symbol, DefaultViewSettings defaultViewSettings)
		{
			IStudyManager studyManager = AnalyticsController.SetupDefaultLayout(symbol, defaultViewSettings);
			SymbolId symbolId = Merge(symbol, studyManager, true);
			studyManager.Dispose();
			return symbolId;
		}

		protected void OnTitleChanged()
		{
			EventsHelper.InvokeEventHandler(TitleChanged, this, EventArgs.Empty);
		}

		protected void OnUpdateLinkedWindow()
		{
			EventsHelper.InvokeEventHandler(UpdateLinkedWindow, this, EventArgs.Empty);
		}

		protected void OnChartChanged()
		{
			EventsHelper.InvokeEventHandler(ChartChanged, this, EventArgs.Empty);
		}

		protected void OnDataLayoutChanged()
		{
			EventsHelper.InvokeEventHandler(DataLayoutChanged, this, EventArgs.Empty);
		}

		protected void OnSymbolUpdated(string symbol)
		{
			EventsHelper.InvokeEventHandler(SymbolUpdated, this, new DataEventArgs<string>(symbol));
		}

		/// <summary>
		/// Merges the studies, adds the symbol if it is new and the layout allows, merges the chart
		/// if there is room, and then resyncs and refreshes the layout, subject to the suspend
		/// counter.
		/// </summary>
		protected SymbolId Merge(string symbol, IStudyManager studyManager, bool isGlobalRecalculationModeUsed)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(studyManager, "studyManager");
			Log.Info("[MonitorControllerBase.Merge] Started.");
			var chartSpecification = studyManager.BuildChartSpecification();
			var barBuildSpecification = chartSpecification.BuildBarBuildSpecification();
			// The bar build specification is cleaned against the default before it is used both to
			// look up the symbol and to add it.
			Model.SymbolSupervisor.BarBuildSpecificationUtility.CleanBarBuildSpecification(barBuildSpecification, DefaultBarBuildSpecification);
			Log.Info("[MonitorControllerBase.MergeStudyManager] Study manager symbol is '{0}', chart is '{1}'.", symbol,
				chartSpecification.GetLongCaption(true));

			AnalyticsController.MergeStudyManager(studyManager);
			SymbolId symbolId = null;
			// A symbol is added only if the supervisor lacks it with this bar build specification
			// and the layout accepts one more; otherwise symbolId stays null.
			if (!SymbolSupervisor.ContainsSymbol(symbol, barBuildSpecification) && AnalyticsLayout.CanAddSymbols(1))
			{
				symbolId = AddSymbolInInitialState(symbol, barBuildSpecification);
				AnalyticsController.MergeSymbol(symbolId);
				var symbolSpecification = SymbolSupervisor.GetSymbolSpecification(symbolId);
				AddPriceRelatedOutput(symbolId, symbolSpecification);

				QFormulaManager.SynchronizeQFormula();
			}
			if (AnalyticsLayout.CanAddChart())
			{
				// A chart whose root is the Mbf chart type is replaced by a bar chart
				// specification built for the same symbol from a freshly built bar build
				// specification.
				if (chartSpecification.RootStudyTypeId == StudyTypeId.MbfChartTypeId)
				{
					chartSpecification = _studyFactory.CreateChartSpecification(StudyTypeId.BarStudyTypeId,
						chartSpecification.BuildBarBuildSpecification(), symbol);
				}

				AnalyticsController.MergeChart(chartSpecification, isGlobalRecalculationModeUsed);
			}

			AnalyticsController.SynchronizeCustomObjects();
			ProcessDataLayoutChanged();
			Log.Info("[MonitorControllerBase.Merge] Completed.");
			return symbolId;
		}

		/// <summary>
		/// The required count is symbols times charts. Example: 3 symbols and 2 charts need 6; with
		/// 4 available, the user confirms adding up to the limit, and declining adds nothing. With
		/// no chart ids the required count is 0 and no confirmation is asked.
		/// </summary>
		protected void AddPriceAlerts(IList<SymbolId> symbolIds, IList<ChartId> chartIds, bool toAddDefault)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(symbolIds, "symbolIds");
			QUAREVIAUtils.VerifyArgumentNotNull(chartIds, "chartIds");
			var availableCount = AlertManager.AvailablePriceAlertCount;
			// When no slots are left, the user only sees a message and no alerts are added.
			if (availableCount == 0)
			{
				var messageMax = string.Format(Resource.MessageReachedAlertsMaximum, Resource.PriceString);
				_monitorControl.ShowMessage(messageMax, Resource.WarningMessageBoxCaption);
				return;
			}
			var requiredCount = symbolIds.Count * chartIds.Count;
			if (requiredCount > availableCount)
			{
				var confirmationAdd = string.Format(Resource.MessageAddAlertsToLimit, requiredCount, Resource.PriceString, availableCount);
				if (!_monitorControl.Confirm(confirmationAdd, Resource.WarningMessageBoxCaption))
				{
					return;
				}
			}

			if (toAddDefault)
			{
				// The default path passes only symbol ids; chartIds are used here just for
				// counting.
				AlertManager.AddDefaultPriceAlertsUpToLimit(symbolIds);
			}
			else
			{
				AlertManager.AddPriceAlertsUpToLimit(symbolIds, chartIds);
			}
		}

		/// <summary>
		/// toUseOutputs picks the study alert pool; otherwise the condition alert pool is used. The
		/// required count sums the indicator lists over every symbol and chart pair; for example,
		/// pairs holding 2 and 3 indicators need 5.
		/// </summary>
		protected void AddIndicatorsAlerts(
			IDictionary<Pair<SymbolId, ChartId>, IList<IndicatorData>> alertsData, bool toUseOutputs)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(alertsData, "alertsData");
			var availableCount = toUseOutputs ? AlertManager.AvailableStudyAlertCount : AlertManager.AvailableConditionsAlertCount;
			if (availableCount == 0)
			{
				var messageMax = string.Format(Resource.MessageReachedAlertsMaximum,
					toUseOutputs ? Resource.StudyString : Resource.ConditionString);
				_monitorControl.ShowMessage(messageMax, Resource.WarningMessageBoxCaption);
				return;
			}
			var requiredCount = 0;
			foreach (var recData in alertsData)
			{
				requiredCount += recData.Value.Count;
			}
			if (requiredCount > availableCount)
			{
				var confirmationAdd = string.Format(Resource.MessageAddAlertsToLimit, requiredCount,
					toUseOutputs ? Resource.StudyString : Resource.ConditionString, availableCount);
				if (!_monitorControl.Confirm(confirmationAdd, Resource.WarningMessageBoxCaption))
				{
					return;
				}
			}
			AlertManager.AddIndicatorAlertsUpToLimit(alertsData);
		}

		protected void PostUpdateCellSleepingModel()
		{
			if (_cellSleepingControllerBase != null)
			{
				_cellSleepingControllerBase.PostUpdateCellSleepingModel();
			}
		}

		/// <summary>
		/// Safe to call repeatedly, because Start runs only when the controller is not yet started.
		/// </summary>
		protected void StartAnalyticsController()
		{
			if (!AnalyticsController.IsStarted)
			{
				AnalyticsController.Start();
			}
		}

		/// <summary>
		/// Entries are recorded only while autosuggest is available, matching the guard in
		/// OnExpressionResolved.
		/// </summary>
		protected void AddSymbolToPendingResolveSymbols(SymbolId symbolId)
		{
			if (_symbolAutosuggestManager.Available)
			{
				_symbolsEnteredInSymbolEntryPendingResolve.Add(symbolId);
			}
		}

		protected void RemoveSymbolFromPendingResolveSymbols(SymbolId symbolId)
		{
			_symbolsEnteredInSymbolEntryPendingResolve.Remove(symbolId);
		}

		#endregion Protected members

		#region Event handling

		/// <summary>
		/// AnalyticsController must already be set, because its DataLayoutChanged event is
		/// subscribed here.
		/// </summary>
		private void subscribeToEvents()
		{
			_monitorControl.CommandExecutionRequested += onMonitorControlCommandExecutionRequested;
			_monitorControl.LayoutModified += onControlLayoutModified;
			_monitorControl.CellsVisibilityChanged += onControlCellsVisibilityChanged;
			EnablementProvider.EnablementChanged += OnEnablementChanged;
			SymbolResolver.ExpressionResolved += onExpressionResolved;
			_refreshingManager.RefreshFinished += onRefreshingManagerRefreshFinished;
			AnalyticsController.DataLayoutChanged += onAnalyticsControllerDataLayoutChanged;
		}

		/// <summary>
		/// Removes exactly the handlers that subscribeToEvents added.
		/// </summary>
		private void unsubscribeFromEvents()
		{
			_monitorControl.CommandExecutionRequested -= onMonitorControlCommandExecutionRequested;
			_monitorControl.LayoutModified -= onControlLayoutModified;
			_monitorControl.CellsVisibilityChanged -= onControlCellsVisibilityChanged;
			EnablementProvider.EnablementChanged -= OnEnablementChanged;
			SymbolResolver.ExpressionResolved -= onExpressionResolved;
			_refreshingManager.RefreshFinished -= onRefreshingManagerRefreshFinished;
			AnalyticsController.DataLayoutChanged -= onAnalyticsControllerDataLayoutChanged;
		}

		private void onAnalyticsControllerDataLayoutChanged(object sender, EventArgs e)
		{
			ProcessDataLayoutChanged();
		}

		#endregion

		#endregion

		#region Private implementation

		#region MonitorControllerBase Members

		#region Private members

		/// <summary>
		/// An archive without its own version holds only analytics controller data, so the symbol
		/// supervisor is not restored.
		/// </summary>
		private void deserializeUnversioned(IBitReader archive)
		{
			AnalyticsController.DeserializeUnversioned(archive);
		}

		/// <summary>
		/// Consumes the version byte. Version 2 stores analytics data in the unversioned form
		/// followed by the supervisor's own data, and version 3 mirrors Serialize. Any other value
		/// fails verification.
		/// </summary>
		private void deserializeVersioned(IBitReader archive)
		{
			var versionNumber = archive.ReadByte();

			switch (versionNumber)
			{
				case OWN_VERSION_INTRODUCED_VERSION:
					deserializeVersion2(archive);
					break;

				case SERIALIZATION_VERSION:
					deserializeVersion3(archive);
					break;

				default:
					QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.", versionNumber, GetType());
					break;
			}
		}

		private void deserializeVersion2(IBitReader archive)
		{
			AnalyticsController.DeserializeUnversioned(archive);
			SymbolSupervisor.Deserialize(archive);
		}

		private void deserializeVersion3(IBitReader archive)
		{
			archive.Deserialize(AnalyticsController);
			archive.Deserialize(SymbolSupervisor);
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// Each context info is expanded through GetContextData. An empty list is logged and leaves
		/// IsHandled untouched; otherwise IsHandled takes the result of ProcessCommand.
		/// </summary>
		private void onMonitorControlCommandExecutionRequested(object sender, MonitorCommandEventArgs e)
		{
			var affectedContexts = new List<MonitorContextData>();
			foreach (var contextInfo in e.AffectedContexts)
			{
				affectedContexts.Add(GetContextData(contextInfo));
			}
			if (affectedContexts.Count == 0)
			{
				Log.Error("[MonitorControllerBase.onMonitorControlCommandExecutionRequested] Number of contexts to execute commands should be greater than zero!");
				return;
			}

			e.IsHandled = ProcessCommand(e.Command, affectedContexts);
		}

		/// <summary>
		/// Hooks and ExpressionResolved run only when the resolved specification differs from the
		/// one already held for the symbol, so a repeated identical resolution is ignored.
		/// </summary>
		private void onExpressionResolved(object sender, SymbolResolvedEventArgs e)
		{
			SymbolSpecification symbolSpecification = SymbolSpecification.CreateFromExpressionData(e.ResolvedExpressionData);
			if (!(GetSymbolSpecification(e.SymbolId)).Equals(symbolSpecification))
			{
				OnExpressionResolved(symbolSpecification, e);
				raiseExpressionResolved(symbolSpecification);
			}
		}

		/// <summary>
		/// Runs for each refresh cycle of the refreshing manager and is also called directly by
		/// DecreaseResourcesConsumption.
		/// </summary>
		private void onRefreshingManagerRefreshFinished(object sender, EventArgs e)
		{
			if (!_isRefreshingStopped)
			{
				RefreshData();
			}
		}

		private void raiseExpressionResolved(SymbolSpecification symbolSpecification)
		{
			EventsHelper.InvokeEventHandler(ExpressionResolved, this, new DataEventArgs<SymbolSpecification>(symbolSpecification));
		}

		/// <summary>
		/// Charts come from every context that has chart info, but symbols come only from contexts
		/// whose symbol is resolved. If none qualify, all resolved symbols are used; for example,
		/// acting on an unresolved symbol's cell offers alerts for every resolved symbol.
		/// </summary>
		private void processCommandAddPriceAlerts(IEnumerable<MonitorContextData> multiContextData, bool toAddDefault)
		{
			var chartIds = new List<ChartId>();
			IList<SymbolId> symbolIds = new List<SymbolId>();
			IList<SymbolId> resolvedSymbolIds = GetResolvedSymbolIds();

			foreach (var contextData in multiContextData)
			{
				if (contextData.HasChartInfo)
				{
					chartIds.Add(contextData.ChartId);
				}
				if (contextData.HasSymbolInfo && resolvedSymbolIds.Contains(contextData.SymbolId))
				{
					symbolIds.Add(contextData.SymbolId);
				}
			}

			if (symbolIds.Count == 0)
			{
				symbolIds = resolvedSymbolIds;
			}
			AddPriceAlerts(symbolIds, chartIds, toAddDefault);
		}

		protected abstract void RefreshData();

		/// <summary>
		/// Requires an indicator that is either a condition or a curve with colors. The color is
		/// applied only inside the callback passed to the picker, and ColorPickerShowing is raised
		/// before the picker is shown.
		/// </summary>
		private void processCommandSetIndicatorColor(MonitorContextData contextData)
		{
			QUAREVIAUtils.Verify(contextData.HasIndicatorInfo, getErrorMessageForInvalidContext(MonitorCommand.SetColor, "IndicatorData"));
			var indicatorData = contextData.IndicatorData.Value;
			QUAREVIAUtils.Verify(indicatorData.IsCondition || indicatorData.Curve.HasColors, "Cannot modify indicator since it does not support colors.");

			var initialColor = indicatorData.IsCondition ? indicatorData.Condition.Color : indicatorData.Output.Color;
			Action<Color> setColor = newColor =>
			{
				Log.Info("[MonitorControllerBase.processCommandSetIndicatorColor] Start.");
				AnalyticsController.IcDialogLauncher.SetColorForIndicator(contextData.SymbolId, contextData.ChartId,
					contextData.IndicatorData.Value, newColor);
				Log.Info("[MonitorControllerBase.processCommandSetIndicatorColor] Finish.");
			};
			EventsHelper.InvokeEventHandler(ColorPickerShowing, this, EventArgs.Empty);
			_monitorControl.ShowColorPicker(initialColor, setColor);
		}

		/// <summary>
		/// The global removal dialog opens only when studies exist; otherwise the command does
		/// nothing.
		/// </summary>
		private void processCommandRemoveStudies()
		{
			Log.Info("[MonitorControllerBase.processCommandRemoveStudies] Start.");
			if (AnalyticsController.ContainsStudies)
			{
				AnalyticsController.IcDialogLauncher.LaunchRemoveStudyGlobalDialog();
			}
			Log.Info("[MonitorControllerBase.processCommandRemoveStudies] Finish.");
		}

		private void processCommandOpenDefaultDoubleClickView(MonitorContextData contextData)
		{
			OpenDefaultDoubleClickView(contextData);
		}

		/// <summary>
		/// The chart, indicator and symbol are all required; the indicator's tree position selects
		/// the study to chart.
		/// </summary>
		private void processCommandConvertIndicatorCellToChartView(MonitorContextData contextData)
		{
			QUAREVIAUtils.Verify(contextData.HasChartInfo, getErrorMessageForInvalidContext(MonitorCommand.ConvertIndicatorCellToChart, "Chart"));
			QUAREVIAUtils.Verify(contextData.HasIndicatorInfo, getErrorMessageForInvalidContext(MonitorCommand.ConvertIndicatorCellToChart, "IndicatorData"));
			QUAREVIAUtils.Verify(contextData.HasSymbolInfo, getErrorMessageForInvalidContext(MonitorCommand.ConvertIndicatorCellToChart, "Symbol"));
			AnalyticsController.LaunchChartView(contextData.ChartId, contextData.IndicatorData.Value.StudyPositionInTree, contextData.SymbolId);
		}

		/// <summary>
		/// Needs only the chart and symbol; no study position is passed.
		/// </summary>
		private void processCommandConvertStudyManagerToChartView(MonitorContextData contextData)
		{
			QUAREVIAUtils.Verify(contextData.HasChartInfo, getErrorMessageForInvalidContext(MonitorCommand.ConvertToChart, "Chart"));
			QUAREVIAUtils.Verify(contextData.HasSymbolInfo, getErrorMessageForInvalidContext(MonitorCommand.ConvertToChart, "Symbol"));

			AnalyticsController.LaunchChartView(contextData.ChartId, contextData.SymbolId);
		}

		/// <summary>
		/// Unlike ProcessCommandSelectConditions, this requires indicator data and passes it to the
		/// dialog.
		/// </summary>
		private void processCommandSelectConditionsForMarkingStudy(MonitorContextData contextData)
		{
			Log.Info("[MonitorControllerBase.processCommandSelectConditionsForMarkingStudy] Start.");
			QUAREVIAUtils.Verify(contextData.HasIndicatorInfo, getErrorMessageForInvalidContext(MonitorCommand.MarkItSelectConditions, "IndicatorData"));
			var symbolId = contextData.SymbolId;
			AnalyticsController.IcDialogLauncher.LaunchModificationDialog(ModificationDialogTypes.MarkItConditionsDialog,
				symbolId, contextData.ChartId, contextData.IndicatorData.Value);
			Log.Info("[MonitorControllerBase.processCommandSelectConditionsForMarkingStudy] Finish.");
		}
		
		/// <summary>
		/// Condition cells open the condition dialog and other indicator cells open the study
		/// dialog.
		/// </summary>
		private void processCommandModifyIndicatorCell(MonitorContextData contextData)
		{
			QUAREVIAUtils.Verify(contextData.HasChartInfo, getErrorMessageForInvalidContext(MonitorCommand.ModifyIndicatorCell, "Chart"));
			QUAREVIAUtils.Verify(contextData.HasIndicatorInfo, getErrorMessageForInvalidContext(MonitorCommand.ModifyIndicatorCell, "IndicatorData"));
			QUAREVIAUtils.Verify(contextData.HasSymbolInfo, getErrorMessageForInvalidContext(MonitorCommand.ModifyIndicatorCell, "Symbol"));
			var indicatorData = contextData.IndicatorData.Value;
			var dialogType = indicatorData.IsCondition ? ModificationDialogTypes.ModifyConditionDialog : ModificationDialogTypes.ModifyStudyDialog;
			Log.Info("[MonitorControllerBase.processCommandModifyIndicatorCell] Start.");
			AnalyticsController.IcDialogLauncher.LaunchModificationDialog(dialogType, contextData.SymbolId,
				contextData.ChartId, indicatorData);
			Log.Info("[MonitorControllerBase.processCommandModifyIndicatorCell] Finish.");
		}

		/// <summary>
		/// A curve that cannot underlie another study fails verification, with its tag in the
		/// message, before any dialog opens.
		/// </summary>
		private void processCommandAddStudyOnStudy(MonitorContextData contextData)
		{
			QUAREVIAUtils.Verify(contextData.HasIndicatorInfo, getErrorMessageForInvalidContext(MonitorCommand.AddStudyOnStudy, "IndicatorData"));
			var indicatorData = contextData.IndicatorData.Value;
			if (!indicatorData.Curve.CanBeUnderlyingForStudy)
			{
				QUAREVIAUtils.Verify(false, getErrorMessage(MonitorCommand.AddStudyOnStudy, string.Format("'{0}' can not be base for other studies", 
								indicatorData.Curve.Tag)));
			}
			Log.Info("[MonitorControllerBase.processCommandAddStudyOnStudy] Start.");
			AnalyticsController.IcDialogLauncher.LaunchAddStudyOnStudyDialog(indicatorData.StudyPositionInTree, indicatorData.Curve.Tag);
			Log.Info("[MonitorControllerBase.processCommandAddStudyOnStudy] Finish.");
		}

		/// <summary>
		/// Every context must carry indicator data; a single context without it fails the whole
		/// command before anything is removed.
		/// </summary>
		private void processCommandRemoveIndicator(IEnumerable<MonitorContextData> multiContextData)
		{
			var indicators = new List<IndicatorData>();
			foreach (var contextData in multiContextData)
			{
				QUAREVIAUtils.Verify(contextData.HasIndicatorInfo, getErrorMessageForInvalidContext(MonitorCommand.RemoveIndicator, "IndicatorData"));
				indicators.Add(contextData.IndicatorData.Value);
			}

			removeIndicators(indicators);
		}

		/// <summary>
		/// Conditions are collected by key and studies by tree position, so the hash sets drop
		/// duplicates. A condition is skipped when its study is also being removed; for example,
		/// selecting study P and one of P's conditions results only in RemoveStudy(P). Resync and
		/// the layout refresh run once at the end.
		/// </summary>
		private void removeIndicators(IEnumerable<IndicatorData> indicators)
		{
			QUAREVIAUtils.VerifyArgument(!CollectionsUtil.IsEmpty(indicators), "Number of indicators to remove should be greater than zero.");
			var selectedNames = new HashSet<StudyIndicatorKey>();
			var selectedPositions = new HashSet<StudyPositionInTree>();
			foreach (var indicator in indicators)
			{
				QUAREVIAUtils.VerifyArgument(!indicator.IsEmpty, 
					"Each indicator in the collection passed to the method should have initialized data.");
				if (indicator.IsCondition)
				{
					selectedNames.Add(indicator.IndicatorKey);
				}
				else
				{
					selectedPositions.Add(indicator.StudyPositionInTree);
				}
			}
			foreach (var name in selectedNames)
			{
				// Check if indicator is condition of the study that is going to remove
				if (!selectedPositions.Contains(name.StudyPositionInTree))
				{
					AnalyticsController.RemoveCondition(name);
				}
			}
			foreach (var position in selectedPositions)
			{
				AnalyticsController.RemoveStudy(position);
			}
			AnalyticsController.SynchronizeCustomObjects();
			this.ProcessDataLayoutChanged();
		}

		/// <summary>
		/// Requires chart info, then resyncs and refreshes the layout the same way indicator
		/// removal does.
		/// </summary>
		private void processCommandRemoveChart(MonitorContextData contextData)
		{
			QUAREVIAUtils.Verify(contextData.HasChartInfo, getErrorMessageForInvalidContext(MonitorCommand.RemoveChart, "Chart"));
			AnalyticsController.RemoveChart(contextData.ChartId);
			AnalyticsController.SynchronizeCustomObjects();
			this.ProcessDataLayoutChanged();
		}

		private void processCommandModifyStudy(MonitorContextData contextData)
		{
			Log.Info("[MonitorControllerBase.processCommandModifyStudy] Start.");
			QUAREVIAUtils.Verify(contextData.HasIndicatorInfo, getErrorMessageForInvalidContext(MonitorCommand.ModifyStudy, "IndicatorData"));
			AnalyticsController.IcDialogLauncher.LaunchModificationDialog(ModificationDialogTypes.ModifyStudyDialog, 
				contextData.SymbolId, contextData.ChartId, contextData.IndicatorData.Value);
			Log.Info("[MonitorControllerBase.processCommandModifyStudy] Finish.");
		}

		/// <summary>
		/// Does nothing when there are no studies. The dialog gets no symbol, and gets a chart only
		/// when the context is a study cell; otherwise the chart is null.
		/// </summary>
		private void processCommandModifyAllStudyParameters(MonitorContextData contextData)
		{
			if (AnalyticsController.ContainsStudies)
			{
				Log.Info("[MonitorControllerBase.processCommandModifyStudy] Start.");
				ChartId chartId = contextData.ContextInfo.Context == MonitorContext.Study ? contextData.ChartId : null;
				AnalyticsController.IcDialogLauncher.LaunchModificationDialog(ModificationDialogTypes.ModifyStudyDialog, null, chartId, IndicatorData.Empty);
				Log.Info("[MonitorControllerBase.processCommandModifyStudy] Finish.");
			}
		}

		/// <summary>
		/// Opens the study modification dialog for the selected indicator.
		/// </summary>
		private void processCommandSetConditionSymbol(MonitorContextData contextData)
		{
			Log.Info("[MonitorControllerBase.processCommandSetConditionSymbol] Start.");
			QUAREVIAUtils.Verify(contextData.HasIndicatorInfo, getErrorMessageForInvalidContext(MonitorCommand.SetConditionValue, "IndicatorData"));
			AnalyticsController.IcDialogLauncher.LaunchModificationDialog(ModificationDialogTypes.ModifyStudyDialog,
				contextData.SymbolId, contextData.ChartId, contextData.IndicatorData.Value);
			Log.Info("[MonitorControllerBase.processCommandSetConditionSymbol] Finish.");
		}

		/// <summary>
		/// Needs only the symbol to open the bar build specification dialog.
		/// </summary>
		private void processCommandModifySymbolBarBuildSpecification(MonitorContextData contextData)
		{
			Log.Info("[MonitorControllerBase.processCommandModifySymbolBarBuildSpecification] Start.");
			QUAREVIAUtils.Verify(contextData.HasSymbolInfo, getErrorMessageForInvalidContext(MonitorCommand.EditSymbolUsingBarBuildSpecification, "Symbol"));
			AnalyticsController.IcDialogLauncher.LaunchModifySymbolBarBuildSpecificationDialog(contextData.SymbolId);
			Log.Info("[MonitorControllerBase.processCommandModifySymbolBarBuildSpecification] Finish.");
		}
		/// <summary>
		/// The formula editor receives the type id of the condition or of the study, depending on
		/// the indicator.
		/// </summary>
		private void processCommandModifyFormula(MonitorContextData contextData)
		{
			Log.Info("[MonitorControllerBase.processCommandModifyFormula] Start.");
			QUAREVIAUtils.Verify(contextData.HasIndicatorInfo, getErrorMessageForInvalidContext(MonitorCommand.ModifyFormula, "IndicatorData"));
			var indicatorData = contextData.IndicatorData.Value;
			Guid studyTypeId = indicatorData.IsCondition ? indicatorData.Condition.TypeId : indicatorData.Study.TypeId;
			AnalyticsController.IcDialogLauncher.LaunchFormulaEditorDialog(studyTypeId);
			Log.Info("[MonitorControllerBase.processCommandModifyFormula] Finish.");
		}

		/// <summary>
		/// Marks the monitor modified and then lets cell sleeping react to the new layout.
		/// </summary>
		private void onControlLayoutModified(object sender, EventArgs e)
		{
			OnMonitorControlLayoutModified();
			PostUpdateCellSleepingModel();
		}

		private void onControlCellsVisibilityChanged(object sender, EventArgs e)
		{
			PostUpdateCellSleepingModel();
		}

		private void openPortfolioDialog()
		{
			EventsHelper.InvokeEventHandler(ShowPortfolioDialog, this, EventArgs.Empty);
		}

		#endregion

		/// <summary>
		/// Builds the text passed to Verify when a context lacks the information a command needs.
		/// </summary>
		private static string getErrorMessageForInvalidContext(MonitorCommand command, string expectedInfoName)
		{
			return getErrorMessage(command, string.Format("context should contain information about '{0}'", expectedInfoName));
		}

		private static string getErrorMessage(MonitorCommand command, string errorReason)
		{
			return string.Format("[MonitorControllerBase] Command '{0}' can not be executed for requested context. Reason: {1}.", command, errorReason);
		}
		#endregion

		/// <summary>
		/// True only while cell sleeping is enabled and not every cell is asleep; with sleeping
		/// disabled it is always false, and Subscribe and Unsubscribe do nothing.
		/// </summary>
		public bool IsSubscribed =>
			_cellSleepingControllerBase != null && _cellSleepingControllerBase.IsEntirelyAsleep == false;

		public void Subscribe()
		{
			if (_cellSleepingControllerBase != null)
			{
				_cellSleepingControllerBase.WakeUp();
			}
		}

		public void Unsubscribe()
		{
			if (_cellSleepingControllerBase != null)
			{
				_cellSleepingControllerBase.Sleep();
			}
		}

		#endregion

		#endregion
	}

	#endregion
}
