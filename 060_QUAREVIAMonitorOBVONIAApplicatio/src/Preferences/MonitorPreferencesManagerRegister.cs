/*
 * Hands out a single shared MonitorPreferencesManager, counting references, for one instance id at
 * a time. Get creates the manager on the first call and returns the same object afterwards while
 * raising the count; Release lowers the count and disposes the manager when it reaches zero. Every
 * Get needs one matching Release with the same id. Example: Get(A), Get(A), Release(A), Release(A)
 * creates once and disposes once, while Get(B) between them throws.
 */
using System;

using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences
{
    internal sealed class MonitorPreferencesManagerRegister : IMonitorPreferencesManagerRegister
    {
        private readonly IPreferenceManager _preferenceManager;

        private Guid? _instanceId;
        private MonitorPreferencesManager _monitorPreferencesManager;
        private int _counter;

        public MonitorPreferencesManagerRegister(IPreferenceManager preferenceManager)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(preferenceManager, "preferenceManager");

            _preferenceManager = preferenceManager;
        }

        public MonitorPreferencesManager Get(Guid instanceId)
        {
            // Equals on a Guid against the nullable field is false when _instanceId is null, so
            // the non-null check on the manager keeps the first Get from throwing.
            if (!instanceId.Equals(_instanceId) && _monitorPreferencesManager != null)
            {
                throw new InvalidOperationException("[MonitorPreferencesManager.Get] Unexpected instance Id.");
            }

            if (_monitorPreferencesManager != null)
            {
                _counter += 1;
                return _monitorPreferencesManager;
            }

            _monitorPreferencesManager = new MonitorPreferencesManager(_preferenceManager, false, instanceId);
            _instanceId = instanceId;
            _counter = 1;

            return _monitorPreferencesManager;
        }

        public void Release(Guid instanceId)
        {
            // The id must match the registered one; with nothing registered _instanceId is null
            // and the comparison is false.
            QUAREVIAUtils.Verify(instanceId.Equals(_instanceId), "[MonitorPreferencesManager.Release] Unexpected instanceId.");
            _counter -= 1;

            if (_counter == 0)
            {
                _monitorPreferencesManager.Dispose();
                _monitorPreferencesManager = null;
                _instanceId = null;
            }
        }
    }
}
