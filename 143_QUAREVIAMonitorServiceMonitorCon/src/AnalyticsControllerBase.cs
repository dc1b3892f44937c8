/*
 * Coordinates analytics studies and charts for a monitor by owning a study manager supervisor that
 * is built in Start, routing study, chart and condition edits to it, and raising DataLayoutChanged
 * after changes that alter the layout. The constructor only stores dependencies and creates the
 * two custom object observers. Start creates the curve observer register, the supervisor, the
 * custom object manager and the dialog launcher, subscribes to their events, and applies any
 * recalculation mode stored before starting. Before Start, public members either return empty
 * results, log and do nothing, or force a start. Derived classes supply custom session ids and
 * react to session and symbol-session association changes.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.Messages;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.UI.StudyEngineUtility;
using QUAREVIA.Market.UI.StudyEngineUtility.Dialogs;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.StudyManagerSupervisor;
using QUAREVIA.Monitor.Model.StudyManagerSupervisorContract;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.Service.MonitorController
{
    internal abstract class AnalyticsControllerBase : IAnalyticsController, IArchiveSerializable
    {
        /// <summary>
        /// Written first by Serialize; Deserialize accepts only this value and passes any other to
        /// a failing verification.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0;

        /// <summary>
        /// Null until Start; the same register is passed to the supervisor and to managers built by
        /// SetupDefaultLayout, and its ObjectStateChanged event drives onObserverStateChanged.
        /// </summary>
        private IStudyEngineObjectObserverRegister<IStudyCurve> _studyCurveObserverRegister;
        /// <summary>
        /// setRecalculationMode overwrites its RecalculationMode, so later fallbacks in
        /// GetDefaultViewChartSpecification are built with the changed mode.
        /// </summary>
        private readonly IBarBuildSpecification _defaultBarBuildSpecification;
        private readonly IAoObjectsFactory _aoFactory;
        private readonly IStudyFactory _studyFactory;
        private readonly bool _singleInstrumentMode;
        /// <summary>
        /// Null until Start; read through the IcDialogLauncher property, which forces a start.
        /// </summary>
        private IcDialogLauncher _icDialogLauncher;
        /// <summary>
        /// Null until Start; Dispose touches it only when IsStarted is true.
        /// </summary>
        private CustomObjectManager _customObjectManager;
        /// <summary>
        /// Holds a mode set while not started; Start applies it and resets it to null, so null
        /// means nothing is pending.
        /// </summary>
        private RecalculationMode _recalculationMode;
        /// <summary>
        /// Created in the constructor, so it exists even if Start is never called; Dispose always
        /// disposes both observers.
        /// </summary>
        private readonly ICustomObjectsObserver _customSessionsObserver;
        private readonly ICustomObjectsObserver _symbolSessionAssociationObserver;
        private readonly IMonitorMetricReporter _metricReporter;

        #region Constructors

        /// <summary>
        /// Does not start the controller; IcViewLauncher is built here so
        /// ActivateOrLaunchNewDoubleClickView can use it with a null chart id without starting.
        /// </summary>
        protected AnalyticsControllerBase(IAoObjectsFactory aoFactory, IStudyFactory studyFactory,
            Model.SymbolSupervisor.SymbolSupervisor symbolSupervisor, IMonitorMetricReporter metricReporter, IBarBuildSpecification defaultBarBuildSpecification,
            bool singleInstrumentMode)
        {
            _aoFactory = aoFactory;
            _studyFactory = studyFactory;
            _defaultBarBuildSpecification = defaultBarBuildSpecification;
            SymbolSupervisor = symbolSupervisor;
            _metricReporter = metricReporter;
            _singleInstrumentMode = singleInstrumentMode;

            _customSessionsObserver = studyFactory.CreateCustomSessionsObserver();
            _symbolSessionAssociationObserver = studyFactory.CreateSymbolSessionAssociationObserver();

            IcViewLauncher = new IcViewLauncher(_studyFactory, _aoFactory);
        }

        /// <summary>
        /// These ids feed the custom sessions observer in synchronizeCustomSessionsAndAssociations
        /// and are also appended to GetDioComponentsIds.
        /// </summary>
        protected abstract IEnumerable<Guid> GetCustomSessionsIds();

        /// <summary>
        /// Called after SymbolSupervisor has already applied the change; association is the value
        /// SymbolSupervisor returned for it.
        /// </summary>
        protected abstract void SynchronizeSymbolSessionAssociation(Guid associationId,
            ISymbolSessionAssociation association, bool isAssociationDeleted);

        /// <summary>
        /// Called from the custom sessions observer handlers with isCustomSessionDeleted true only
        /// for deletions.
        /// </summary>
        protected abstract void SynchronizeCustomSessions(Guid sessionId, bool isCustomSessionDeleted);

        #endregion

        #region IAnalyticsController Members

        public event EventHandler<EventArgs> DataLayoutChanged;

        public bool ContainsStudies
        {
            // False before Start, because GetStudiesCount returns 0 then.
            get { return GetStudiesCount() > 0; }
        }

        public bool IsAnalyticsEnabled { get; set; }

        public bool IsStarted { get; private set; }

        /// <summary>
        /// The order matters: the register is created before the supervisor that receives it, the
        /// supervisor before the components built on it, and IsStarted is set before subscribing
        /// and before applying a pending recalculation mode.
        /// </summary>
        public virtual void Start()
        {
            // A second call only logs a warning, so components are not rebuilt and handlers are
            // not subscribed twice.
            if (IsStarted)
            {
                Log.Warn("[PortfolioMonitorAnalyticsController.Start] Controller has already been started.");

                return;
            }

            _studyCurveObserverRegister = _studyFactory.CreateStudyEngineObjectObserverRegister<IStudyCurve>();

            var chartSpecification = _studyFactory.CreateChartSpecification(StudyTypeId.BarStudyTypeId,
                _defaultBarBuildSpecification, BrandingHelper.Instance.DefaultContractName);

            StudyManagerSupervisor =
                new Model.StudyManagerSupervisor.StudyManagerSupervisor(_studyFactory,
                                                                  chartSpecification,
                                                                  BrandingHelper.Instance.DefaultContractName,
                                                                  _singleInstrumentMode,
                                                                  _studyCurveObserverRegister,
                                                                  SymbolSupervisor,
                                                                  _metricReporter);

            _customObjectManager = new CustomObjectManager(_studyFactory, StudyManagerSupervisor);

            _icDialogLauncher = new IcDialogLauncher(_aoFactory, StudyManagerSupervisor, SymbolSupervisor,
                StudyTypeId.AnalogStudyTypeId);

            IsStarted = true;

            // Must follow IsStarted = true: subscribeToEvents reads the IcDialogLauncher property,
            // whose CheckAndStartIfNecessary would otherwise call Start again.
            subscribeToEvents();

            // Applies the last mode given to SetRecalculationMode before starting, then clears it
            // so it is not applied again.
            if (_recalculationMode != null)
            {
                setRecalculationMode(_recalculationMode);

                _recalculationMode = null;
            }

            Log.Info("[AnalyticsController.Start] Analytics controller is started sucessfully.");
        }

        /// <summary>
        /// Sums the condition counts of every curve on the root study of the null-chart template
        /// manager; for example curves with 2 and 1 conditions give 3. Returns 0 before Start.
        /// </summary>
        public int GetRootStudyConditionsCount()
        {
            if (!IsStarted)
            {
                return 0;
            }

            var studyManager = StudyManagerSupervisor.GetTemplateManager(null);

            var result = 0;

            foreach (var curve in studyManager.RootStudy.Curves)
            {
                result += curve.Conditions.Count;
            }

            return result;
        }

        public int GetStudiesCount()
        {
            if (!IsStarted)
            {
                return 0;
            }

            return RemoveStudyDialog.GetDisplayedStudiesCount(StudyManagerSupervisor.GetTemplateManager(null),
                _aoFactory);
        }

        /// <summary>
        /// Custom objects are synchronized only when started, but custom sessions and associations
        /// are synchronized even before Start.
        /// </summary>
        public void SynchronizeCustomObjects()
        {
            if (IsStarted)
            {
                _customObjectManager.SynchronizeCustomObjects();
            }

            synchronizeCustomSessionsAndAssociations();
        }

        /// <summary>
        /// Forces a start, rejects an empty id, and ignores the analog pseudo-study. Follow-up work
        /// runs only when the supervisor returns a position: custom objects are synced, the layout
        /// event is raised, and the dialog launcher then checks the new study for duplication.
        /// </summary>
        public void AddStudy(Guid studyTypeId)
        {
            CheckAndStartIfNecessary();

            QUAREVIAUtils.VerifyArgument(!studyTypeId.Equals(Guid.Empty), nameof(studyTypeId));

            if (studyTypeId == StudyTypeId.AnalogStudyTypeId)
            {
                // This pseudo-study is not able to be hosted on any SE.
                return;
            }

            var newStudyPositionInTree = StudyManagerSupervisor.AddStudyOnRootStudy(studyTypeId);

            if (newStudyPositionInTree != null)
            {
                _customObjectManager.SynchronizeCustomObjects();

                OnDataLayoutChanged();

                IcDialogLauncher.ModifyStudyIfDuplicated(newStudyPositionInTree);
            }
        }

        /// <summary>
        /// Logs and returns before Start. The condition is looked up on the null-chart template
        /// manager, and the supervisor is asked to remove it only when Find returns a non-null
        /// entry there.
        /// </summary>
        public void RemoveCondition(StudyIndicatorKey conditionKey)
        {
            if (!IsStarted)
            {
                Log.Error(
                    "[AnalyticsControllerBase.RemoveCondition] Analytics controller is not started. Nothing is removed.");

                return;
            }

            var studyManager = StudyManagerSupervisor.GetTemplateManager(null);

            var study = studyManager.GetStudyByTag(conditionKey.StudyPositionInTree);

            var curve = study.Curves.GetCurveByTag(conditionKey.CurveTag);

            if (curve.Conditions.Find(conditionKey.IndicatorName) != null)
            {
                StudyManagerSupervisor.RemoveCondition(conditionKey.StudyPositionInTree, conditionKey.CurveTag,
                    conditionKey.IndicatorName);
            }
        }

        /// <summary>
        /// Unlike the Guid overload, this neither syncs custom objects nor raises
        /// DataLayoutChanged.
        /// </summary>
        public void RemoveStudy(StudyPositionInTree studyPositionInTree)
        {
            if (!IsStarted)
            {
                Log.Error(
                    "[AnalyticsControllerBase.RemoveStudy] Analytics controller is not started. Nothing is removed.");

                return;
            }

            StudyManagerSupervisor.RemoveStudy(studyPositionInTree);
        }

        /// <summary>
        /// Syncs custom objects and raises DataLayoutChanged only when the supervisor returns a
        /// non-null study id.
        /// </summary>
        public void RemoveStudy(Guid studyTypeId)
        {
            if (!IsStarted)
            {
                Log.Error(
                    "[AnalyticsControllerBase.RemoveStudy] Analytics controller is not started. Nothing is removed.");

                return;
            }

            QUAREVIAUtils.VerifyArgument(!studyTypeId.Equals(Guid.Empty), nameof(studyTypeId));

            var studyId = StudyManagerSupervisor.RemoveStudy(studyTypeId);

            if (studyId != null)
            {
                _customObjectManager.SynchronizeCustomObjects();

                OnDataLayoutChanged();
            }
        }

        /// <summary>
        /// Logs and returns before Start; raises no layout event.
        /// </summary>
        public void RemoveChart(ChartId chartId)
        {
            if (!IsStarted)
            {
                Log.Error("[AnalyticsControllerBase.RemoveChart] Analytics controller is not started. Nothing is removed.");

                return;
            }

            StudyManagerSupervisor.RemoveChart(chartId);
        }

        public IList<ChartId> GetChartIds()
        {
            if (!IsStarted)
            {
                // A new empty list is returned rather than null, so callers can enumerate before
                // Start.
                IList<ChartId> emptyChartIds = new List<ChartId>();

                return emptyChartIds;
            }

            return StudyManagerSupervisor.GetChartIds();
        }

        /// <summary>
        /// Like the getters and merges below, this forces a start (logging an error with the stack
        /// trace) instead of failing when called before Start.
        /// </summary>
        public IStudyManager GetTemplateManager(ChartId chartId)
        {
            CheckAndStartIfNecessary();

            return StudyManagerSupervisor.GetTemplateManager(chartId);
        }

        public IStudyManager GetStudyManager(ChartId chartId, SymbolId symbolId)
        {
            CheckAndStartIfNecessary();

            return StudyManagerSupervisor.GetStudyManager(chartId, symbolId);
        }

        public void MergeStudyManager(IStudyManager studyManager)
        {
            CheckAndStartIfNecessary();

            StudyManagerSupervisor.MergeStudyManager(studyManager);
        }

        public void MergeSymbol(SymbolId symbolId)
        {
            CheckAndStartIfNecessary();

            StudyManagerSupervisor.MergeSymbol(symbolId);
        }

        public void MergeChart(IChartSpecification chartSpecification, bool isGlobalRecalculationModeUsed)
        {
            CheckAndStartIfNecessary();

            StudyManagerSupervisor.MergeChart(chartSpecification, isGlobalRecalculationModeUsed);
        }

        /// <summary>
        /// Silently ignored before Start, unlike the Merge methods, which force a start.
        /// </summary>
        public void ReplaceSymbol(SymbolId symbolId, bool isNewSymbolEntered)
        {
            if (IsStarted)
            {
                StudyManagerSupervisor.ReplaceSymbol(symbolId, isNewSymbolEntered);
            }
        }

        /// <summary>
        /// Template-derived ids are added only when started; custom session ids from the derived
        /// class are always appended.
        /// </summary>
        public List<Guid> GetDioComponentsIds()
        {
            var result = new List<Guid>();

            if (IsStarted)
            {
                var templateManager = StudyManagerSupervisor.GetTemplateManager(null);

                result.AddRange(DioComponentsProvider.GetDioComponentsIds(templateManager));
            }

            result.AddRange(GetCustomSessionsIds());

            return result;
        }

        public IStudyManager GetStudyManagerForIcViewsLaunching(ChartId chartId, SymbolId symbolId)
        {
            CheckAndStartIfNecessary();

            return StudyManagerSupervisor.GetStudyManagerForIcViewsLaunching(chartId, symbolId);
        }

        /// <summary>
        /// Forces a start only when chartId is given. With a null chartId the study manager is null
        /// and considerGlobalRecalculationMode is true. With a chartId but a null symbolId the
        /// manager is still null, but the flag comes from the supervisor.
        /// </summary>
        public void ActivateOrLaunchNewDoubleClickView(long zallaBexDocumentId, ChartId chartId,
            StudyPositionInTree studyPositionInTree, SymbolId symbolId)
        {
            if (chartId != null)
            {
                CheckAndStartIfNecessary();
            }

            // Runs whether or not a chart id is given, so symbolId is always looked up in
            // SymbolSupervisor.
            var symbolSpecification = SymbolSupervisor.GetSymbolSpecification(symbolId);

            var studyManager = getStudyManagerForChartLaunching(chartId, symbolId);
            var considerGlobalRecalculationMode = chartId != null
                ? StudyManagerSupervisor.IsGlobalRecalculationModeUsed(chartId)
                : true;

            IcViewLauncher.ActivateOrLaunchNewDoubleClickView(zallaBexDocumentId, symbolSpecification.ProposedSymbol,
                studyManager, studyPositionInTree, considerGlobalRecalculationMode);
        }

        public IChartSpecification GetChartSpecification(ChartId chartId)
        {
            CheckAndStartIfNecessary();

            return StudyManagerSupervisor.GetChartSpecification(chartId);
        }

        /// <summary>
        /// Before Start only the last mode is kept, and Start applies it; once started, the mode is
        /// applied immediately.
        /// </summary>
        public void SetRecalculationMode(RecalculationMode recalculationMode)
        {
            Log.Info("[AnalyticsControllerBase.SetRecalculationMode] A new recalculation mode is '{0}'. Shall be applied for all.", recalculationMode);

            if (IsStarted)
            {
                setRecalculationMode(recalculationMode);
            }
            else
            {
                _recalculationMode = recalculationMode;
            }

            Log.Info("[AnalyticsControllerBase.SetRecalculationMode] Recalculation mode was successfully changed.");
        }

        /// <summary>
        /// Requires an empty supervisor (no charts, no symbols, exactly one study in the null-chart
        /// template manager) and otherwise fails verification. It builds a fresh study manager with
        /// an MA study on its root and returns it without handing it to StudyManagerSupervisor.
        /// </summary>
        public IStudyManager SetupDefaultLayout(string symbol, DefaultViewSettings defaultViewSettings)
        {
            CheckAndStartIfNecessary();

            ThrowIfSupervisorIsNotEmpty();

            // A null or empty symbol falls back to the default contract name. The chart
            // specification below always uses the default contract name, even when a symbol is
            // given.
            symbol = string.IsNullOrEmpty(symbol) ? BrandingHelper.Instance.DefaultContractName : symbol;

            var chartSpecification = GetDefaultViewChartSpecification(defaultViewSettings);

            var templateManager = _studyFactory.CreateStudyManager(chartSpecification, symbol,
                _studyCurveObserverRegister);

            templateManager.AddStudy(templateManager.RootStudy, StudyTypeId.MaStudyTypeId);

            return templateManager;
        }

        /// <summary>
        /// Identical to the overload below except that the launcher also receives the study
        /// position.
        /// </summary>
        public void LaunchChartView(ChartId chartId, StudyPositionInTree studyPositionInTree, SymbolId symbolId)
        {
            CheckAndStartIfNecessary();

            var studyManager = StudyManagerSupervisor.GetStudyManagerForIcViewsLaunching(chartId, symbolId);
            var isGlobalRecalculationModeUsed = StudyManagerSupervisor.IsGlobalRecalculationModeUsed(chartId);

            IcViewLauncher.LaunchChartView(studyManager, studyPositionInTree, isGlobalRecalculationModeUsed);
        }

        public void LaunchChartView(ChartId chartId, SymbolId symbolId)
        {
            CheckAndStartIfNecessary();

            var studyManager = StudyManagerSupervisor.GetStudyManagerForIcViewsLaunching(chartId, symbolId);
            var isGlobalRecalculationModeUsed = StudyManagerSupervisor.IsGlobalRecalculationModeUsed(chartId);

            IcViewLauncher.LaunchChartView(studyManager, isGlobalRecalculationModeUsed);
        }

        /// <summary>
        /// The new chart copies the bar build specification and symbol of the null-chart template
        /// manager. Custom objects, sessions and associations are then resynchronized before the
        /// layout event is raised.
        /// </summary>
        public void AddChart(Guid chartType)
        {
            CheckAndStartIfNecessary();

            var templateManager = StudyManagerSupervisor.GetTemplateManager(null);

            var barBuildSpecification = templateManager.BuildChartSpecification().BuildBarBuildSpecification();
            var symbol = templateManager.Symbol;
            var specification = _studyFactory.CreateChartSpecification(chartType, barBuildSpecification, symbol);

            StudyManagerSupervisor.AddChart(specification, true);

            _customObjectManager.SynchronizeCustomObjects();
            synchronizeCustomSessionsAndAssociations();

            OnDataLayoutChanged();
        }

        /// <summary>
        /// Does nothing, apart from logging, when the chart already has the requested root study
        /// type. Otherwise it keeps the old chart's symbol, bar build specification and global
        /// recalculation flag, and only the root study type changes.
        /// </summary>
        public void ChangeChartType(ChartId chartId, Guid chartType)
        {
            CheckAndStartIfNecessary();

            QUAREVIAUtils.VerifyArgumentNotNull(chartId, nameof(chartId));
            QUAREVIAUtils.VerifyArgument(!chartType.Equals(Guid.Empty), nameof(chartType));

            var oldChartSpecification = StudyManagerSupervisor.GetChartSpecification(chartId);

            if (oldChartSpecification.RootStudyTypeId == chartType)
            {
                Log.Info("[AnalyticsControllerBase.ChangeChartType] Chart is already of required type.");

                return;
            }

            var symbol = StudyManagerSupervisor.GetTemplateManager(chartId).Symbol;
            var barBuildSpecification = oldChartSpecification.BuildBarBuildSpecification();

            // Lets derived classes adjust the bar build specification taken from the old chart
            // before it is reused for the new one; the base implementation does nothing.
            CleanChartSpecificationIfNecessary(barBuildSpecification, oldChartSpecification);

            var specification = _studyFactory.CreateChartSpecification(chartType, barBuildSpecification, symbol);

            var isGlobalRecalculationModeUsed = StudyManagerSupervisor.IsGlobalRecalculationModeUsed(chartId);

            StudyManagerSupervisor.ReplaceChartSpecification(chartId, specification, isGlobalRecalculationModeUsed);

            _customObjectManager.SynchronizeCustomObjects();
            synchronizeCustomSessionsAndAssociations();

            OnDataLayoutChanged();
        }

        #region ISerializable Members

        /// <summary>
        /// Archive layout: version byte, then the started flag, then the supervisor only when
        /// started.
        /// </summary>
        public virtual void Serialize(IBitWriter archive)
        {
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);
        }

        /// <summary>
        /// Any version other than SERIALIZATION_VERSION reaches QUAREVIAUtils.Verify(false, ...)
        /// with the version and concrete type.
        /// </summary>
        public virtual void Deserialize(IBitReader archive)
        {
            var version = archive.ReadByte();

            if (version == SERIALIZATION_VERSION)
            {
                deserializeVersion0(archive);

                return;
            }

            QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.", version, GetType());
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Started-only components are released only if Start ran, while both observers are always
        /// disposed; IsStarted is left unchanged.
        /// </summary>
        public virtual void Dispose()
        {
            if (IsStarted)
            {
                unsubscribeFromEvents();
                _customObjectManager.Dispose();
                StudyManagerSupervisor.Dispose();
            }

            _customSessionsObserver.Dispose();
            _symbolSessionAssociationObserver.Dispose();
        }

        #endregion

        #endregion

        #region Non-public members

        #region Properties

        protected IStudyManagerSupervisor StudyManagerSupervisor { get; private set; }

        protected Model.SymbolSupervisor.SymbolSupervisor SymbolSupervisor { get; private set; }

        protected IcViewLauncher IcViewLauncher { get; private set; }

        /// <summary>
        /// Public despite its region; reading it before Start forces a start.
        /// </summary>
        public IcDialogLauncher IcDialogLauncher
        {
            get
            {
                CheckAndStartIfNecessary();

                return _icDialogLauncher;
            }
        }

        #endregion

        #region Helper Methods

        #region Protected

        /// <summary>
        /// Hook for ChangeChartType; intentionally empty here.
        /// </summary>
        protected virtual void CleanChartSpecificationIfNecessary(IBarBuildSpecification barBuildSpecification,
            IChartSpecification chartSpecification)
        { }

        /// <summary>
        /// Checks for no charts, no symbols, and exactly one study in the null-chart template
        /// manager.
        /// </summary>
        protected void ThrowIfSupervisorIsNotEmpty()
        {
            QUAREVIAUtils.Verify(
                StudyManagerSupervisor.GetChartIds().Count == 0 && SymbolSupervisor.GetSymbolIds().Count == 0 &&
                StudyManagerSupervisor.GetTemplateManager(null).Studies.Count == 1,
                "Study Manager Supervisor shall be empty.");
        }

        protected IChartSpecification GetDefaultViewChartSpecification(DefaultViewSettings defaultViewSettings)
        {
            // An empty chart type falls back to the bar study type, and a null bar build
            // specification falls back to the default one.
            var chartType = defaultViewSettings.ChartType == Guid.Empty
                ? StudyTypeId.BarStudyTypeId
                : defaultViewSettings.ChartType;
            var barBuildSpecification = defaultViewSettings.BarBuildSpecification ?? _defaultBarBuildSpecification;

            return _studyFactory.CreateChartSpecification(chartType, barBuildSpecification,
                BrandingHelper.Instance.DefaultContractName);
        }

        protected void OnDataLayoutChanged()
        {
            EventsHelper.InvokeEventHandler(DataLayoutChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Recovery path used by most public members: it logs an error with the current stack
        /// trace, then calls Start.
        /// </summary>
        protected void CheckAndStartIfNecessary()
        {
            if (IsStarted)
            {
                return;
            }

            Log.Error("[AnalyticsControllerBase.CheckAndStartIfNecessary] Analytics controller wasn't properly started. Forcing to start. Stack trace: {0}.", Environment.StackTrace);

            Start();
        }

        #endregion

        private void serializeRecentVersion(IBitWriter archive)
        {
            archive.WriteBool(IsStarted);

            if (IsStarted)
            {
                archive.Serialize(StudyManagerSupervisor);
            }
        }

        /// <summary>
        /// If the stored flag is false, nothing more is read and the controller is not started. An
        /// already started controller stays started.
        /// </summary>
        private void deserializeVersion0(IBitReader archive)
        {
            if (!archive.ReadBool())
            {
                return;
            }

            startIfNecessary();
            archive.Deserialize(StudyManagerSupervisor);
        }

        /// <summary>
        /// Reads no version byte or started flag: it always starts, then lets the supervisor read
        /// the archive directly.
        /// </summary>
        public void DeserializeUnversioned(IBitReader archive)
        {
            startIfNecessary();
            StudyManagerSupervisor.Deserialize(archive);
        }

        /// <summary>
        /// Same as CheckAndStartIfNecessary but without the error log; used on the deserialization
        /// paths, where starting is expected.
        /// </summary>
        private void startIfNecessary()
        {
            if (!IsStarted)
            {
                Start();
            }
        }

        /// <summary>
        /// Updates the default bar build specification before the supervisor, then syncs custom
        /// objects and raises the layout event; this requires the started components, so it is
        /// called only after Start.
        /// </summary>
        private void setRecalculationMode(RecalculationMode recalculationMode)
        {
            _defaultBarBuildSpecification.RecalculationMode = recalculationMode;
            StudyManagerSupervisor.ChangeRecalculationMode(recalculationMode);

            _customObjectManager.SynchronizeCustomObjects();

            OnDataLayoutChanged();
        }

        /// <summary>
        /// Returns null when either id is null, so callers never pass a null id to the supervisor.
        /// </summary>
        private IStudyManager getStudyManagerForChartLaunching(ChartId chartId, SymbolId symbolId)
        {
            if ((chartId == null) || (symbolId == null))
            {
                return null;
            }

            return StudyManagerSupervisor.GetStudyManagerForIcViewsLaunching(chartId, symbolId);
        }

        private void onCustomObjectManagerDataLayoutChanged(object sender, EventArgs e)
        {
            OnDataLayoutChanged();
        }

        /// <summary>
        /// Dialog launcher changes trigger a full resync of custom objects, sessions and
        /// associations, while custom object manager changes only re-raise the event.
        /// </summary>
        private void onDialogLauncherDataLayoutChanged(object sender, EventArgs e)
        {
            _customObjectManager.SynchronizeCustomObjects();
            synchronizeCustomSessionsAndAssociations();
            OnDataLayoutChanged();
        }

        /// <summary>
        /// Every handler added here must be removed in unsubscribeFromEvents, which Dispose calls
        /// only when started.
        /// </summary>
        private void subscribeToEvents()
        {
            _customObjectManager.DataLayoutChanged += onCustomObjectManagerDataLayoutChanged;
            IcDialogLauncher.DataLayoutChanged += onDialogLauncherDataLayoutChanged;
            _studyCurveObserverRegister.ObjectStateChanged += onObserverStateChanged;
            _customSessionsObserver.CustomObjectDeleted += onCustomSessionDeleted;
            _customSessionsObserver.CustomObjectChanged += onCustomSessionChanged;
            _symbolSessionAssociationObserver.CustomObjectDeleted += onSymbolSessionAssociationDeleted;
            _symbolSessionAssociationObserver.CustomObjectChanged += onSymbolSessionAssociationChanged;
            _symbolSessionAssociationObserver.NewCustomObjectAdded += onSymbolSessionAssociationAdded;
        }

        private void unsubscribeFromEvents()
        {
            _customObjectManager.DataLayoutChanged -= onCustomObjectManagerDataLayoutChanged;
            IcDialogLauncher.DataLayoutChanged -= onDialogLauncherDataLayoutChanged;
            _studyCurveObserverRegister.ObjectStateChanged -= onObserverStateChanged;
            _customSessionsObserver.CustomObjectDeleted -= onCustomSessionDeleted;
            _customSessionsObserver.CustomObjectChanged -= onCustomSessionChanged;
            _symbolSessionAssociationObserver.CustomObjectDeleted -= onSymbolSessionAssociationDeleted;
            _symbolSessionAssociationObserver.CustomObjectChanged -= onSymbolSessionAssociationChanged;
            _symbolSessionAssociationObserver.NewCustomObjectAdded -= onSymbolSessionAssociationAdded;
        }

        /// <summary>
        /// Passes the current custom session ids and symbol-session associations to the matching
        /// observers, so their subscriptions follow the current sets.
        /// </summary>
        private void synchronizeCustomSessionsAndAssociations()
        {
            var customSessionsIds = GetCustomSessionsIds();
            var symbolSessionAssociations = SymbolSupervisor.GetSymbolSessionAssociations();

            _customSessionsObserver.SynchronizeSubscribedCustomObjects(customSessionsIds);
            _symbolSessionAssociationObserver.SynchronizeSubscribedCustomObjects(symbolSessionAssociations);
        }

        private void onCustomSessionChanged(object sender, DataEventArgs<Guid> e)
        {
            // Lets the derived class update first, then raises the layout event directly.
            SynchronizeCustomSessions(e.Data, false);

            EventsHelper.InvokeEventHandler(DataLayoutChanged, this, EventArgs.Empty);
        }

        private void onCustomSessionDeleted(object sender, DataEventArgs<Guid> e)
        {
            SynchronizeCustomSessions(e.Data, true);

            EventsHelper.InvokeEventHandler(DataLayoutChanged, this, EventArgs.Empty);
        }

        private void onSymbolSessionAssociationAdded(object sender, DataEventArgs<Guid> e)
        {
            synchronizeSymbolSessionAssociation(e.Data, SymbolSessionAssociationActionType.AddingAssociation);
        }

        private void onSymbolSessionAssociationChanged(object sender, DataEventArgs<Guid> e)
        {
            synchronizeSymbolSessionAssociation(e.Data, SymbolSessionAssociationActionType.ChangingAssociation);
        }

        private void onSymbolSessionAssociationDeleted(object sender, DataEventArgs<Guid> e)
        {
            synchronizeSymbolSessionAssociation(e.Data, SymbolSessionAssociationActionType.DeletingAssociation);
        }

        /// <summary>
        /// SymbolSupervisor is updated first, and its returned association goes to the derived
        /// class; only DeletingAssociation sets the deleted flag. The association observer is then
        /// resynchronized, because the set may have grown or shrunk, before DataLayoutChanged is
        /// raised.
        /// </summary>
        private void synchronizeSymbolSessionAssociation(Guid associationId,
            SymbolSessionAssociationActionType associationActionType)
        {
            var association = SymbolSupervisor.SynchronizeSymbolSessionAssociations(associationId, associationActionType);
            var isAssociationDeleted = associationActionType == SymbolSessionAssociationActionType.DeletingAssociation;

            SynchronizeSymbolSessionAssociation(associationId, association, isAssociationDeleted);

            _symbolSessionAssociationObserver.SynchronizeSubscribedCustomObjects(SymbolSupervisor.GetSymbolSessionAssociations());

            EventsHelper.InvokeEventHandler(DataLayoutChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Only changes to curves owned by a template manager raise the layout event; changes on
        /// other study managers are ignored.
        /// </summary>
        private void onObserverStateChanged(object sender, DataEventArgs<IStudyCurve> e)
        {
            if (isCurveTemplate(e.Data))
            {
                OnDataLayoutChanged();
            }
        }

        /// <summary>
        /// Checks the template manager of each chart first, then the null-chart template manager;
        /// returns false only when no template manager holds the curve.
        /// </summary>
        private bool isCurveTemplate(IStudyCurve sourceCurve)
        {
            foreach (var chartId in StudyManagerSupervisor.GetChartIds())
            {
                if (doesCurveBelongToManager(StudyManagerSupervisor.GetTemplateManager(chartId), sourceCurve))
                {
                    return true;
                }
            }

            return doesCurveBelongToManager(StudyManagerSupervisor.GetTemplateManager(null), sourceCurve);
        }

        /// <summary>
        /// Does a linear scan over every study and curve. The == operator on these interface-typed
        /// values compares references, so an equal but distinct curve object does not match.
        /// </summary>
        private static bool doesCurveBelongToManager(IStudyManager manager, IStudyCurve sourceCurve)
        {
            foreach (var study in manager.Studies)
            {
                foreach (var curve in study.Curves)
                {
                    if (curve == sourceCurve)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #endregion
    }
}
