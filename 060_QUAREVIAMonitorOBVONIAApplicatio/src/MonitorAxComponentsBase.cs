/*
 * Collects sixteen service objects handed to the constructor and exposes each through a read-only
 * public property, so one object can carry the whole set of monitor dependencies. The constructor
 * is the only place the properties are assigned. No argument is checked, so a null passed in is
 * stored and only shows up when a consumer reads that property. There is no logic beyond these
 * assignments.
 */
using System.ComponentModel;
using System.Diagnostics;
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Interop.ComponentsContract.ApplicationWrapper;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Service.MetricsContract;
using QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.UI.StudyEngineUtility.ConditionImageProvider;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over this class's members, so the constructor
    /// and the property getters are not stepped into.
    /// </summary>
    [DebuggerStepThrough]
    public class MonitorAxComponentsBase
    {
        /// <summary>
        /// Each parameter has a distinct interface type, so passing arguments in the wrong order
        /// fails to compile instead of mixing up services. The assignments below follow a different
        /// order from the parameters, but each one pairs a parameter with the property of the same
        /// type.
        /// </summary>
        public MonitorAxComponentsBase(
            IStudyFactory studyFactory,
            ICdpAdapter cdpAdapter,
            IRefreshingManager refreshingManager,
            IExpressionResolutionManager resolutionManager,
            ISystemMessageSender systemMessageSender,
            IPreferenceManager preferenceManager,
            IAoObjectsFactory aoObjectsFactory,
            IConditionImageProvider conditionImageProvider,
            ISynchronizeInvoke synchronizeInvoke,
            IMonitorPerformanceNotifier monitorPerformanceNotifier,
            IEnablementProvider enablementProvider,
            IVisualParametersManagerProvider visualParametersManagerProvider,
            IDataflowTracker dataflowTracker,
            ISymbolAutosuggestProvider symbolAutosuggestProvider,
            IMetricReporter metricReporter,
            IOrderGraphics orderGraphics)
        {
            StudyFactory = studyFactory;
            RefreshingManager = refreshingManager;
            ResolutionManager = resolutionManager;
            CdpAdapter = cdpAdapter;
            SystemMessageSender = systemMessageSender;
            PreferenceManager = preferenceManager;
            AoObjectsFactory = aoObjectsFactory;
            SynchronizeInvoke = synchronizeInvoke;
            MonitorPerformanceNotifier = monitorPerformanceNotifier;
            EnablementProvider = enablementProvider;
            VisualParametersManagerProvider = visualParametersManagerProvider;
            DataflowTracker = dataflowTracker;
            SymbolAutosuggestProvider = symbolAutosuggestProvider;
            ConditionImageProvider = conditionImageProvider;
            MetricReporter = metricReporter;
            OrderGraphics = orderGraphics;
        }

        /// <summary>
        /// The setters are private and are used only by the constructor, so every value is fixed
        /// once the object exists.
        /// </summary>
        public IStudyFactory StudyFactory { get; private set; }
        public ICdpAdapter CdpAdapter { get; private set; }
        public IRefreshingManager RefreshingManager { get; private set; }
        public IExpressionResolutionManager ResolutionManager { get; private set; }
        public ISystemMessageSender SystemMessageSender { get; private set; }
        public IPreferenceManager PreferenceManager { get; private set; }
        public IMonitorPerformanceNotifier MonitorPerformanceNotifier { get; private set; }
        public IAoObjectsFactory AoObjectsFactory {get; private set;}
        /// <summary>
        /// ISynchronizeInvoke is the System.ComponentModel interface for running delegates on the
        /// thread that owns the implementing object.
        /// </summary>
        public ISynchronizeInvoke SynchronizeInvoke { get; private set; }
        public IEnablementProvider EnablementProvider { get; private set; }
        public IVisualParametersManagerProvider VisualParametersManagerProvider { get; private set; }
        public IDataflowTracker DataflowTracker { get; private set; }
        public ISymbolAutosuggestProvider SymbolAutosuggestProvider { get; private set; }
        public IConditionImageProvider ConditionImageProvider { get; private set; }
        public IMetricReporter MetricReporter { get; private set; }
        public IOrderGraphics OrderGraphics { get; private set; }
    }
}
