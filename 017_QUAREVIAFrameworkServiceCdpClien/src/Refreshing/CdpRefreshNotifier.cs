/*
 * Raises Refresh when the CDP consolidation state, watched through a system-info observer, moves
 * from DataSending to DataPreparation or reports DataSending again; a fallback timer also raises
 * it. Every Refresh goes through raiseRefreshRequired, which stops the timer before the handlers
 * and restarts it after. The timer therefore fires only when no refresh has happened for a whole
 * interval. Nothing is watched until Start subscribes, Stop releases the observer and disposes the
 * timer, and a later Start recreates both. The event handlers share the observer status and the
 * last state, while _syncRoot guards only access to the timer.
 */
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClient.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Refreshing;
using QUAREVIA.Framework.Service.CdpClientContract.SysInfo;
using System;
using System.Timers;

namespace QUAREVIA.Framework.Service.CdpClient.Refreshing
{
    internal sealed class CdpRefreshNotifier : IRefreshNotifier, IRunnableComponent
    {
        private ISysInfoProvider _sysInfoProvider;
        private QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<CdpConsolidationState> _sysInfoObserver;
        /// <summary>
        /// Tracks whether the observer is Ready; state updates are applied only while it is.
        /// </summary>
        private ObserverStatus _observerStatus;
        /// <summary>
        /// The last applied state, compared against each new one in setNewConsolidationState.
        /// </summary>
        private CdpConsolidationState _consolidationState;

        /// <summary>
        /// Name of the optional configuration argument that sets the fallback timer interval;
        /// DEFAULT_FORCE_UPDATE_INTERVAL is used when it is absent.
        /// </summary>
        private const string FORCE_UPDATE_INTERVAL = "ForceUpdateInterval";
        private const int DEFAULT_FORCE_UPDATE_INTERVAL = 100; // ms

        private Timer _forceUpdateTimer;
        private int _forceUpdateInterval;

        private readonly object _syncRoot = new object();

        public CdpRefreshNotifier(ICdpAdapter cdpAdapter, IInstanceConfiguration instanceConfiguration)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(cdpAdapter, "cdpAdapter");
            QUAREVIAUtils.VerifyArgumentNotNull(instanceConfiguration, "instanceConfiguration");

            // The adapter must be a RefreshableCdpAdapter wrapping an inner adapter that has a
            // SysInfoProvider; any other ICdpAdapter fails verification here.
            var refreshableCdpAdapter = cdpAdapter as RefreshableCdpAdapter;
            QUAREVIAUtils.VerifyNotNull(refreshableCdpAdapter, "refreshableCdpAdapter");
            QUAREVIAUtils.VerifyNotNull(refreshableCdpAdapter.CdpAdapter, "refreshableCdpAdapter.CdpAdapter");

            ISysInfoProvider sysInfoProvider = QUAREVIAUtils.EnsureValueNotNull(refreshableCdpAdapter.CdpAdapter.SysInfoProvider, "refreshableCdpAdapter.CdpAdapter.SysInfoProvider");
            initialize(sysInfoProvider, instanceConfiguration, ObserverStatus.NotReady, CdpConsolidationState.DataPreparation);
        }

        /// <summary>
        /// Takes the system-info provider directly, skipping the adapter lookup, with the same
        /// starting status and state.
        /// </summary>
        internal CdpRefreshNotifier(ISysInfoProvider sysInfoProvider, IInstanceConfiguration instanceConfiguration)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(sysInfoProvider, "sysInfoProvider");
            QUAREVIAUtils.VerifyArgumentNotNull(instanceConfiguration, "instanceConfiguration");

            initialize(sysInfoProvider, instanceConfiguration, ObserverStatus.NotReady, CdpConsolidationState.DataPreparation);
        }

        #region IRefreshNotifier Members

        public event EventHandler<EventArgs> Refresh;

        #endregion

        #region IRunnableComponent Members

        void IRunnableComponent.Start()
        {
            // Releasing an existing subscription first keeps repeated Start calls from attaching
            // the handlers twice.
            if (_sysInfoObserver != null)
            {
                unsubscribeSysInfoObserver();
            }

            subscribeSysInfoObserver();
            // The status is read right after subscribing, so an observer that is already Ready is
            // applied now instead of waiting for StateChanged.
            _observerStatus = _sysInfoObserver.GetState().Status;
            if (_observerStatus == ObserverStatus.Ready)
            {
                setNewConsolidationState(_sysInfoObserver.GetLast());
            }
            // Recreates the timer when Stop has disposed it and set it to null.
            if (_forceUpdateTimer == null)
            {
                initializeForceUpdateTimer(_forceUpdateInterval);
            }
            _forceUpdateTimer.Start();
        }

        void IRunnableComponent.Stop()
        {
            if (_sysInfoObserver != null)
            {
                unsubscribeSysInfoObserver();
            }

            if (_forceUpdateTimer != null)
            {
                disposeForceUpdateTimer();
            }
        }

        #endregion

        private void initialize(ISysInfoProvider sysInfoProvider, IInstanceConfiguration instanceConfiguration, ObserverStatus observerStatus, CdpConsolidationState consolidationState)
        {
            _sysInfoProvider = sysInfoProvider;
            _observerStatus = observerStatus;
            _consolidationState = consolidationState;

            // System.Timers.Timer rejects an interval of zero or less, so a configured value below
            // 1 makes the Interval assignment in initializeForceUpdateTimer throw.
            int forceUpdateInterval = instanceConfiguration.GetOptionalArgument(FORCE_UPDATE_INTERVAL, DEFAULT_FORCE_UPDATE_INTERVAL);
            initializeForceUpdateTimer(forceUpdateInterval);
        }

        private void subscribeSysInfoObserver()
        {
            _sysInfoObserver = _sysInfoProvider.Subscribe(SystemInfoIds.ConsolidationState, DataUpdateMode.OneInUpdatePeriod, new CdpConsolidationStateDataMapper());
            _sysInfoObserver.StateChanged += onConsolidationStateChanged;
            _sysInfoObserver.LastChanged += onConsolidationLastChanged;
        }

        private void unsubscribeSysInfoObserver()
        {
            _sysInfoObserver.LastChanged -= onConsolidationLastChanged;
            _sysInfoObserver.StateChanged -= onConsolidationStateChanged;
            _sysInfoObserver.Release();
            _sysInfoObserver = null;
        }

        private void onConsolidationStateChanged(object sender, DataEventArgs<ObserverState> e)
        {
            _observerStatus = e.Data.Status;
            // Losing readiness resets the state to DataPreparation without raising Refresh. The
            // first DataSending after readiness returns is then stored rather than counted as a
            // repeat.
            if (_observerStatus != ObserverStatus.Ready)
            {
                _consolidationState = CdpConsolidationState.DataPreparation;
                return;
            }

            setNewConsolidationState(_sysInfoObserver.GetLast());
        }

        private void onConsolidationLastChanged(object sender, DataEventArgs<CdpConsolidationState> e)
        {
            // Values arriving while the observer is not Ready are ignored;
            // onConsolidationStateChanged pulls the last value once it becomes Ready.
            if (_observerStatus != ObserverStatus.Ready)
                return;

            setNewConsolidationState(e.Data);
        }

        private void onForceUpdateTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread. Because raiseRefreshRequired restarts the
            // timer, with no CDP updates this repeats about once per interval.
            Log.Warn("[CdpRefreshNotifier.onForceUpdateTimerElapsed] Update from CDP was not received for at least {0}ms.", _forceUpdateTimer.Interval);
            raiseRefreshRequired();
        }

        private void initializeForceUpdateTimer(int forceUpdateInterval)
        {
            _forceUpdateInterval = forceUpdateInterval;
            // Created disabled and only enabled by Start, so constructing the notifier starts no
            // timing.
            _forceUpdateTimer = new Timer();
            _forceUpdateTimer.Enabled = false;
            _forceUpdateTimer.Elapsed += onForceUpdateTimerElapsed;
            _forceUpdateTimer.Interval = forceUpdateInterval;
        }

        private void disposeForceUpdateTimer()
        {
            // Held under the lock so that raiseRefreshRequired sees either the live timer or null,
            // never one being disposed.
            lock (_syncRoot)
            {
                _forceUpdateTimer.Elapsed -= onForceUpdateTimerElapsed;
                _forceUpdateTimer.Stop();
                _forceUpdateTimer.Dispose();
                _forceUpdateTimer = null;
            }
        }

        private void setNewConsolidationState(CdpConsolidationState newConsolidationState)
        {
            // True only when the previous state is DataSending and the new one is DataSending or
            // DataPreparation. For example, DataPreparation followed by DataSending only stores
            // the value, and a further DataSending or DataPreparation then raises Refresh.
            bool shouldRaiseRefreshRequired = (_consolidationState == CdpConsolidationState.DataSending && newConsolidationState == CdpConsolidationState.DataPreparation) ||
                (_consolidationState == CdpConsolidationState.DataSending && newConsolidationState == CdpConsolidationState.DataSending);

            // Stored in every case, whether or not Refresh is raised.
            _consolidationState = newConsolidationState;

            if (shouldRaiseRefreshRequired)
            {
                raiseRefreshRequired();
            }
        }

        private void raiseRefreshRequired()
        {
            // Stopping before the handlers run makes the countdown start again from when they
            // finish.
            lock(_syncRoot)
            {
                if (_forceUpdateTimer != null)
                {
                    _forceUpdateTimer.Stop();
                }
            }

            // Handlers are invoked outside the lock, and the null checks around it cover a Stop
            // that ran in between.
            EventsHelper.SafeInvoke(Refresh, this, EventArgs.Empty);

            lock (_syncRoot)
            {
                if (_forceUpdateTimer != null)
                {
                    _forceUpdateTimer.Start();
                }
            }
        }
    }
}
