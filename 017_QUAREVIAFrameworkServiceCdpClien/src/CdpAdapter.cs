/*
 * Builds and runs the CDP client. The constructor reads connection, request, reconnection, memory,
 * consolidation and threading settings from the instance configuration, using the class constants
 * for any argument not given, and passes them to one request manager. Every data provider is built
 * around that same request manager and is exposed read-only through the adapter interface, so
 * opening or closing the manager affects all of them at once. The component host calls Start,
 * which logs system memory and opens the manager, and Stop, which closes it and reports observers
 * that were left unreleased.
 */
namespace QUAREVIA.Framework.Service.CdpClient
{
    #region Using Directives

    using System;
    using System.Threading;

    using QUAREVIA.Framework.Core.ComponentsContract;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Service.CdpClient.Bar;
    using QUAREVIA.Framework.Service.CdpClient.CdpManager;
    using QUAREVIA.Framework.Service.CdpClient.Dom;
    using QUAREVIA.Framework.Service.CdpClient.Enablement;
    using QUAREVIA.Framework.Service.CdpClient.Expression;
    using QUAREVIA.Framework.Service.CdpClient.InstrumentGroup;
    using QUAREVIA.Framework.Service.CdpClient.Label;
    using QUAREVIA.Framework.Service.CdpClient.LabelList;
    using QUAREVIA.Framework.Service.CdpClient.Observers;
    using QUAREVIA.Framework.Service.CdpClient.Scale;
    using QUAREVIA.Framework.Service.CdpClient.SysInfo;
    using QUAREVIA.Framework.Service.CdpClient.Tick;
    using QUAREVIA.Framework.Service.CdpClient.TickSizeInfo;
    using QUAREVIA.Framework.Service.CdpClientContract.Bar;
    using QUAREVIA.Framework.Service.CdpClientContract.Dom;
    using QUAREVIA.Framework.Service.CdpClientContract.Enablement;
    using QUAREVIA.Framework.Service.CdpClientContract.Expression;
    using QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup;
    using QUAREVIA.Framework.Service.CdpClientContract.Label;
    using QUAREVIA.Framework.Service.CdpClientContract.LabelList;
    using QUAREVIA.Framework.Service.CdpClientContract.Scale;
    using QUAREVIA.Framework.Service.CdpClientContract.SysInfo;
    using QUAREVIA.Framework.Service.CdpClientContract.Tick;
    using QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo;

    using ICdpAdapter=QUAREVIA.Framework.Service.CdpClientContract.ICdpAdapter;

    #endregion

    internal sealed class CdpAdapter : ICdpAdapter, IRunnableComponent
    {
        #region Constants

        /// <summary>
        /// Each argument name pairs with the default on the line after it; the constructor uses
        /// that default when the configuration does not supply the argument.
        /// </summary>
        private const string CONNECTION_TIMEOUT_ARGUMENT = "ConnectionTimeout";
        private const int CONNECTION_DEFAULT_TIMEOUT = 30;
        private const string REQUEST_TIMEOUT_ARGUMENT = "RequestTimeout";
        private const int REQUEST_DEFAULT_TIMEOUT = 60;
        private const string RECONNECTION_ATTEMPTS_ARGUMENT = "ReconnectionAttempts";
        private const int DEFAULT_RECONNECTION_ATTEMPTS = 1;
        private const string PAUSE_BETWEEN_RECONNECTIONS_ARGUMENT = "PauseBetweenReconnections";
        private const int DEFAULT_PAUSE_BETWEEN_RECONNECTIONS = 0;
        private const string MEMORY_LIMITATIONS_ARGUMENT = "CdpMemoryLimitations";
        /// <summary>
        /// Handed to the request manager unparsed, as one comma-separated string.
        /// </summary>
        private const string DEFAULT_MEMORY_LIMITATIONS = "40%,25%";
        private const string CONSOLIDATION_MODE_ARGUMENT = "CdpConsolidationMode";
        /// <summary>
        /// Only ConsolidateAndPeriod changes the outcome in the constructor; this default, like any
        /// other code, leaves the session-inherited mode in place.
        /// </summary>
        private const DataUpdateNotificationModeCode DEFAULT_DATA_UPDATE_NOTIFICATION_MODE_CODE =
            DataUpdateNotificationModeCode.SessionInherited;
        private const string CONSOLIDATION_PERIOD_ARGUMENT = "CdpConsolidationPeriod";
        /// <summary>
        /// Read only when the consolidation mode argument is ConsolidateAndPeriod.
        /// </summary>
        private const int DEFAULT_CONSOLIDATION_PERIOD = 20;
        private const string APARTMENT_STATE_ARGUMENT = "ApartmentState";
        /// <summary>
        /// Also the fallback when the configured apartment state name cannot be parsed or parses to
        /// Unknown.
        /// </summary>
        private const ApartmentState DEFAULT_APARTMENT_STATE = ApartmentState.STA;
        private static readonly DataUpdateNotificationMode DEFAULT_DATA_UPDATE_NOTIFICATION_MODE =
            DataUpdateNotificationMode.SessionInheritedMode;

        #endregion

        #region Fields

        /// <summary>
        /// Created once in the constructor and shared by every provider below, so all of them
        /// depend on this single manager's connection state.
        /// </summary>
        private readonly ICdpRequestManager _cdpRequestManager;
        private readonly IExpressionProvider _expressionProvider;
        private readonly IBarProvider _barProvider;
        private readonly ILabelProvider _labelProvider;
        private readonly IScaleProvider _scaleProvider;
        private readonly IEnablementProvider _enablementProvider;
        private readonly ILabelListProvider _labelListProvider;
        private readonly IDomDataProvider _domDataProvider;
        private readonly ITickSizeInfoProvider _tickSizeInfoProvider;
        private readonly ISysInfoProvider _sysInfoProvider;
        private readonly ITickProvider _tickProvider;
        private readonly IInstrumentGroupProvider _instrumentGroupProvider;

        #endregion

        #region Constructors

        /// <summary>
        /// Resolves every setting before building anything, because the request manager and the
        /// label provider both need the final notification mode. For example, with no arguments
        /// configured the manager receives 30, 1, 0 and 60, the two-percentage string, the
        /// session-inherited mode and STA.
        /// </summary>
        public CdpAdapter(IInstanceConfiguration instanceConfiguration, ICdpConnectionFactory cdpConnectionFactory)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(instanceConfiguration, "instanceConfiguration");

            int connectionTimeout = instanceConfiguration.GetOptionalArgument(
                CONNECTION_TIMEOUT_ARGUMENT, CONNECTION_DEFAULT_TIMEOUT);
            int reconnections = instanceConfiguration.GetOptionalArgument(
                RECONNECTION_ATTEMPTS_ARGUMENT, DEFAULT_RECONNECTION_ATTEMPTS);
            int pauseBetweenReconnections = instanceConfiguration.GetOptionalArgument(
                PAUSE_BETWEEN_RECONNECTIONS_ARGUMENT, DEFAULT_PAUSE_BETWEEN_RECONNECTIONS);
            int requestTimeout = instanceConfiguration.GetOptionalArgument(
                REQUEST_TIMEOUT_ARGUMENT, REQUEST_DEFAULT_TIMEOUT);
            string memoryLimitations = instanceConfiguration.GetOptionalArgument(
                MEMORY_LIMITATIONS_ARGUMENT, DEFAULT_MEMORY_LIMITATIONS);
            var legacyTimeSlicingMode = instanceConfiguration.GetOptionalArgument<DataUpdateNotificationModeCode>(
                CONSOLIDATION_MODE_ARGUMENT, DEFAULT_DATA_UPDATE_NOTIFICATION_MODE_CODE);
            DataUpdateNotificationMode dataUpdateNotificationMode = DEFAULT_DATA_UPDATE_NOTIFICATION_MODE;
            // Example: CdpConsolidationMode set to ConsolidateAndPeriod with no
            // CdpConsolidationPeriod gives a period-based mode built with 20. Any other mode code
            // keeps the shared session-inherited instance.
            if (legacyTimeSlicingMode == DataUpdateNotificationModeCode.ConsolidateAndPeriod)
            {
                dataUpdateNotificationMode = new ConsolidateAndPeriodDataUpdateNotificationMode(
                    instanceConfiguration.GetOptionalArgument(
                        CONSOLIDATION_PERIOD_ARGUMENT, DEFAULT_CONSOLIDATION_PERIOD));
            }

            // Read as text and parsed below, so a name that does not map to ApartmentState leaves
            // the default in place and construction continues.
            string apartmentStateName = instanceConfiguration.GetOptionalArgument(
                APARTMENT_STATE_ARGUMENT, DEFAULT_APARTMENT_STATE.ToString());

            Enum tmpState;
            ApartmentState apartmentState = DEFAULT_APARTMENT_STATE;
            if (EnumUtil.TryParse(typeof(ApartmentState), apartmentStateName, out tmpState, true))
            {
                // Unknown is rejected so the manager always receives a concrete apartment state;
                // both this case and a failed parse leave STA.
                if ((ApartmentState)tmpState != ApartmentState.Unknown)
                {
                    apartmentState = (ApartmentState)tmpState;
                }
            }

            // Must be built before the providers, because each of them takes this instance in its
            // constructor.
            _cdpRequestManager = new CdpRequestManager(
                cdpConnectionFactory, connectionTimeout, reconnections, pauseBetweenReconnections, requestTimeout, 
                memoryLimitations, dataUpdateNotificationMode, apartmentState);

            _expressionProvider = new ExpressionProvider(_cdpRequestManager);
            _barProvider = new BarProvider(_cdpRequestManager);
            // The label provider is the only one that is also given the notification mode.
            _labelProvider = new LabelProvider(_cdpRequestManager, dataUpdateNotificationMode);
            _scaleProvider = new ScaleProvider(_cdpRequestManager);
            _enablementProvider = new EnablementProvider(_cdpRequestManager);
            _labelListProvider = new LabelListProvider(_cdpRequestManager);
            _domDataProvider = new DomDataProvider(_cdpRequestManager);
            _tickSizeInfoProvider = new TickSizeInfoProvider(_cdpRequestManager);
            _sysInfoProvider = new SysInfoProvider(_cdpRequestManager);
            _tickProvider = new TickProvider(_cdpRequestManager);
            _instrumentGroupProvider = new InstrumentGroupProvider(_cdpRequestManager);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Has no flag of its own and reads the request manager's live state, so it is true only
        /// while that state is Open.
        /// </summary>
        internal bool Initialized { get { return _cdpRequestManager.State == CdpRequestManagerState.Open; } }

        #endregion

        #region Interface QUAREVIA.Framework.Service.CdpClientContract.ICdpAdapter

        /// <summary>
        /// These properties return the readonly instances created in the constructor, so every call
        /// gives the same provider for the adapter's whole lifetime.
        /// </summary>
        IExpressionProvider ICdpAdapter.ExpressionProvider
        {
            get { return _expressionProvider; }
        }

        ILabelProvider ICdpAdapter.LabelProvider
        {
            get { return _labelProvider; }
        }

        IBarProvider ICdpAdapter.BarProvider
        {
            get { return _barProvider; }
        }

        IScaleProvider ICdpAdapter.ScaleProvider
        {
            get { return _scaleProvider; }
        }

        IEnablementProvider ICdpAdapter.EnablementProvider
        {
            get { return _enablementProvider; }
        }

        ILabelListProvider ICdpAdapter.LabelListProvider
        {
            get { return _labelListProvider; }
        }

        IDomDataProvider ICdpAdapter.DomDataProvider
        {
            get { return _domDataProvider; }
        }

        ITickSizeInfoProvider ICdpAdapter.TickSizeInfoProvider
        {
            get { return _tickSizeInfoProvider; }
        }

        /// <summary>
        /// Unlike the members around it, this one is public, so it can also be reached on
        /// CdpAdapter directly and not only through the interface.
        /// </summary>
        public ISysInfoProvider SysInfoProvider
        {
            get { return _sysInfoProvider; }
        }

        ITickProvider ICdpAdapter.TickProvider
        {
            get { return _tickProvider; }
        }

        IInstrumentGroupProvider ICdpAdapter.InstrumentGroupProvider
        {
            get { return _instrumentGroupProvider; }
        }

        #endregion

        #region Interface QUAREVIA.Framework.Core.ComponentsContract.IRunnableComponent

        void IRunnableComponent.Start()
        {
            // Logs total physical, page-file and virtual memory before the connection is opened.
            Log.Info("[CdpAdapter.Start] Total system memory info: \n{0}", MemoryMonitor.GetTotalSystemMemoryInfo());
            
            _cdpRequestManager.Open();
        }

        void IRunnableComponent.Stop()
        {
            // The manager is closed before the observer count is read, so the warning reports what
            // is still outstanding after shutdown.
            _cdpRequestManager.Close();
            // A nonzero count only produces a warning; Stop neither fails nor releases those
            // observers.
            if (UnreleasedObserversCounter.UnreleasedObserversCount != 0)
            {
                Log.Warn(
                    "The '{0}' CDP observers were not released.", 
                    UnreleasedObserversCounter.UnreleasedObserversCount);
            }
        }

        #endregion
    }
}
