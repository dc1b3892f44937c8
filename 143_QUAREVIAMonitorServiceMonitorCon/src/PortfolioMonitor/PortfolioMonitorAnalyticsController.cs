/*
 * Portfolio-monitor specialization of AnalyticsControllerBase that keeps per-symbol study managers
 * through StudyManagerSupervisor. Before Start, state queries return false or 0 and symbol
 * additions and removals are ignored. Chart, layout and view operations instead force a start
 * through CheckAndStartIfNecessary. Start runs the base start and then adds every symbol the
 * symbol supervisor holds. Session-synchronization overrides always update the symbol supervisor
 * and refresh study managers only once started. Serialization wraps the base format with one
 * version byte.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.UI.StudyEngineUtility;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.StudyManagerSupervisor;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    /// <summary>
    /// Works with MdConsolidated data model by means of IStudyManagerSupervisor.
    /// </summary>
    internal sealed class PortfolioMonitorAnalyticsController : AnalyticsControllerBase
    {
        /// <summary>
        /// First byte of every archive; Deserialize accepts only this value.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0;

        #region Constructors

        /// <summary>
        /// Forwards every dependency to the base constructor with a fixed false final argument.
        /// </summary>
        public PortfolioMonitorAnalyticsController(IAoObjectsFactory aoFactory,
            IStudyFactory studyFactory, SymbolSupervisor symbolSupervisor, IMonitorMetricReporter metricReporter,
            IBarBuildSpecification defaultBarBuildSpecification)
            : base(aoFactory, studyFactory, symbolSupervisor, metricReporter, defaultBarBuildSpecification, false)
        {
        }
        #endregion


        #region Public API

        /// <summary>
        /// False before Start, without forcing a start.
        /// </summary>
        public bool HasNonProcessedChanges
        {
            get
            {
                return this.IsStarted && this.StudyManagerSupervisor.HasNonProcessedChanges;
            }
        }

        /// <summary>
        /// 0 before Start; MetricsCollector reports this together with
        /// StudyManagersInProgressCount.
        /// </summary>
        public int StudyManagersCount
        {
            get
            { 
                return this.IsStarted ? this.StudyManagerSupervisor.StudyManagersCount : 0; 
            }
        }

        public int StudyManagersInProgressCount
        {
            get
            {
                return this.IsStarted ? this.StudyManagerSupervisor.StudyManagersInProgressCount : 0;
            }
        }

        public bool ChangedOnVersionUpgrade
        {
            get
            {
                return this.IsStarted && StudyManagerSupervisor.ChangedOnVersionUpgrade;
            }
        }

        /// <summary>
        /// A null chart id gives Guid.Empty without starting. Otherwise it forces a start and
        /// returns the root study type of that chart's specification.
        /// </summary>
        public Guid GetChartType(ChartId chartId)
        {
            if (chartId == null)
                return Guid.Empty;

            CheckAndStartIfNecessary();

            return this.StudyManagerSupervisor.GetChartSpecification(chartId).RootStudyTypeId;
        }

        #endregion

        #region Symbols and Layout API
        /// <summary>
        /// Ignored before Start; initializeOnStart adds every symbol at start time.
        /// </summary>
        public void AddSymbol(SymbolId symbolId)
        {
            if (!this.IsStarted)
                return;

            this.StudyManagerSupervisor.AddSymbol(symbolId);
        }

        public void RemoveSymbol(SymbolId symbolId)
        {
            if (!this.IsStarted)
                return;

            this.StudyManagerSupervisor.RemoveSymbol(symbolId);
        }

        /// <summary>
        /// Use this method to set default study layout
        /// </summary>
        public void SetupDefaultLayout(DefaultViewSettings defaultViewSettings, bool canAddChart)
        {
            // The supervisor check runs after the forced start, so the supervisor it inspects
            // exists.
            CheckAndStartIfNecessary();
            ThrowIfSupervisorIsNotEmpty();

            // The default chart is added, and the layout change reported, only when canAddChart is
            // true. The moving-average study below is added in both cases.
            if (canAddChart)
            {
                this.StudyManagerSupervisor.AddChart(this.GetDefaultViewChartSpecification(defaultViewSettings), true);
                this.OnDataLayoutChanged();
            }

            this.AddStudy(StudyTypeId.MaStudyTypeId);
        }

        public void LaunchChartViewForStudy(IList<SymbolId> symbolIds, 
            IList<ChartId> chartIds, StudyPositionInTree studyPositionInTree)
        {
            CheckAndStartIfNecessary();

            // One chart view is launched per symbol and chart pair, symbols in the outer loop; for
            // example, 2 symbols and 3 charts give 6 launches.
            foreach (var symbolId in symbolIds)
            foreach (var chartId in chartIds)
            {
                var studyMgr = StudyManagerSupervisor.GetStudyManagerForIcViewsLaunching(chartId, symbolId);
                var isGlobalRecalc = StudyManagerSupervisor.IsGlobalRecalculationModeUsed(chartId);
                IcViewLauncher.LaunchChartView(studyMgr, studyPositionInTree, isGlobalRecalc);
            }
        }

        /// <summary>
        /// Same pairing as LaunchChartViewForStudy, but the view is launched without a study
        /// position.
        /// </summary>
        public void LaunchChartViewForChart(IList<SymbolId> symbolIds, IList<ChartId> chartIds)
        {
            CheckAndStartIfNecessary();

            foreach (var symbolId in symbolIds)
            foreach (var chartId in chartIds)
            {
                var studyMgr = StudyManagerSupervisor.GetStudyManagerForIcViewsLaunching(chartId, symbolId);
                var isGlobalRecalc = StudyManagerSupervisor.IsGlobalRecalculationModeUsed(chartId);
                IcViewLauncher.LaunchChartView(studyMgr, isGlobalRecalc);
            }
        }

        /// <summary>
        /// Add default chart
        /// </summary>
        public void AddDefaultChart()
        {
            this.CheckAndStartIfNecessary();

            // Default view settings are built from Guid.Empty and null.
            IChartSpecification chartSpecification = this.GetDefaultViewChartSpecification(
                new DefaultViewSettings(Guid.Empty, null));

            this.StudyManagerSupervisor.AddChart(chartSpecification, true);

            this.OnDataLayoutChanged();
        }

        /// <summary>
        /// Add default study
        /// </summary>
        public void AddDefaultStudy()
        {
            // Does not force a start here; any start handling is left to AddStudy in the base
            // class.
            this.AddStudy(StudyTypeId.MaStudyTypeId);
        }

        #endregion


        #region AnalyticsControllerBase Overrides

        /// <summary>
        /// Starts connections between all objects that controlled by PortfolioMonitorAnalyticsController.
        /// </summary>
        public override void Start()
        {
            // The guard prevents a second start from adding every symbol again.
            if (IsStarted)
            {
                Log.Warn("[PortfolioMonitorAnalyticsController.Start] Controller has already been started.");
                return;
            }

            // The base start runs first so StudyManagerSupervisor exists before symbols are added
            // to it.
            base.Start();
            this.initializeOnStart();
        }

        #endregion


        #region Overrides

        protected override void CleanChartSpecificationIfNecessary(IBarBuildSpecification barBuildSpecification,
            IChartSpecification chartSpecification)
        {
            // Cleans the chart specification against the symbol supervisor's default bar build
            // specification.
            BarBuildSpecificationUtility.CleanChartSpecification(barBuildSpecification,
                chartSpecification, this.SymbolSupervisor.DefaultBarBuildSpecification);
        }

        protected override IEnumerable<Guid> GetCustomSessionsIds()
        {
            return DioComponentsProvider.GetCustomSessionsIds(this.SymbolSupervisor);
        }

        protected override void SynchronizeSymbolSessionAssociation(Guid associationId, ISymbolSessionAssociation association,
            bool isAssociationDeleted)
        {
            // The symbol supervisor is updated even before Start. Study managers are refreshed
            // only once started, using the symbols that update returned.
            IEnumerable<SymbolId> symbolIdsAssociatedWithSessionViaCustomSessions = this.SymbolSupervisor.GetSymbolIds(associationId);

            IEnumerable<SymbolId> symbolIdsToBeRemoved = this.SymbolSupervisor.UpdateSymbolSessionAssociations(association,
                symbolIdsAssociatedWithSessionViaCustomSessions, isAssociationDeleted);

            if (this.IsStarted)
                this.StudyManagerSupervisor.UpdateStudyManagers(symbolIdsToBeRemoved);
        }

        /// <summary>
        /// Custom session is session, which can include various prod codes that user defined explicitly.
        /// But at the moment MonitorControllers are passing session id as parameter. So you should be prepared to
        /// react on 'custom session ids' too. E.g. like for this class, which has nothing in common with trading.
        /// </summary>
        protected override void SynchronizeCustomSessions(Guid sessionId, bool isCustomSessionDeleted)
        {
            // Follows the same pattern: the symbol supervisor always updates, and study managers
            // are refreshed only when started.
            IEnumerable<SymbolId> symbolIds = SymbolSupervisor.UpdateCustomSessions(sessionId, isCustomSessionDeleted);

            if (IsStarted)
                this.StudyManagerSupervisor.UpdateStudyManagers(symbolIds);
        }
        #endregion


        #region IBitArchiveSerializable Topmost-level Implementation

        /// <summary>
        /// Writes the version byte, then the base class format unchanged.
        /// </summary>
        public override void Serialize(IBitWriter archive)
        {
            archive.WriteByte(PortfolioMonitorAnalyticsController.SERIALIZATION_VERSION);
            this.serializeRecentVersion(archive);
        }

        /// <summary>
        /// Version 0 maps to the base format; any other byte reaches Verify(false, ...) naming the
        /// version and this type.
        /// </summary>
        public override void Deserialize(IBitReader archive)
        {
            byte version = archive.ReadByte();

            if (version == 0)
            {
                this.deserializeVersion0(archive);
                return;
            }

            QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.",
                version, this.GetType());
        }
        #endregion

        #region Private Serialization Methods

        private void serializeRecentVersion(IBitWriter archive)
        {
            base.Serialize(archive);
        }

        private void deserializeVersion0(IBitReader archive)
        {
            base.Deserialize(archive);
        }

        /// <summary>
        /// Adds to the study manager supervisor every symbol known at start, including those whose
        /// AddSymbol calls were ignored before Start.
        /// </summary>
        private void initializeOnStart()
        {
            foreach (SymbolId symbolId in this.SymbolSupervisor.GetSymbolIds())
                this.StudyManagerSupervisor.AddSymbol(symbolId);
        }
        #endregion
    }
}
