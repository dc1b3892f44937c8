/*
 * Holds the services that the monitor preference pages take from one component. The base
 * PreferencesManagerComponent keeps the preference manager. This class adds the order/position
 * tracking adapter, the register of per-instance monitor preference managers and the enablement
 * manager, which are set once in the constructor.
 */
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Interop.Components.Preferences;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences;
using System.Diagnostics;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper {
    [DebuggerStepThrough]
    internal sealed class MonitorPreferencesManagerComponent : PreferencesManagerComponent {
        #region Constructors

        /// <summary>
        /// Each dependency is stored as it is given; no null checks are made here.
        /// </summary>
        public MonitorPreferencesManagerComponent(IPreferenceManager preferenceManager, IOrdPosTrkAdapter ordPosTrkAdapter,
            IMonitorPreferencesManagerRegister monitorPreferencesManagerRegister, IEnablementManager enablementManager)
            : base(preferenceManager) {
            OrdPosTrkAdapter = ordPosTrkAdapter;
            MonitorPreferencesManagerRegister = monitorPreferencesManagerRegister;
            EnablementManager = enablementManager;
        }
        #endregion

        #region Public Properties
        public IOrdPosTrkAdapter OrdPosTrkAdapter { get; private set; }

        public IMonitorPreferencesManagerRegister MonitorPreferencesManagerRegister { get; private set; }

        public IEnablementManager EnablementManager { get; private set; }
        #endregion
    }
}
