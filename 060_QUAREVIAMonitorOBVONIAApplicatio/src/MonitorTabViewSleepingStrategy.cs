/*
 * Lets a monitor tab view sleep by unsubscribing its subscribable instance, and wake up by
 * subscribing it again.
 */
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper {
    internal sealed class MonitorTabViewSleepingStrategy : ITabViewSleepingStrategy {
        #region Private Fields

        private readonly ISubscribable _subscribableInstance;

        #endregion

        #region Constructor

        public MonitorTabViewSleepingStrategy(ISubscribable subscribableInstance) {
            _subscribableInstance = subscribableInstance;
        }

        #endregion

        #region ITabViewSleepingStrategy Implementation

        /// <summary>
        /// Both methods report success after making the call; the result does not depend on the
        /// instance's state.
        /// </summary>
        public bool Sleep() {
            _subscribableInstance.Unsubscribe();
            return true;
        }

        public bool WakeUp() {
            _subscribableInstance.Subscribe();
            return true;
        }

        #endregion
    }
}
