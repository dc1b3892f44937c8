using System;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences
{
  /// <summary>
  /// Interface for class that manages instances of <see cref="T:QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences.MonitorPreferencesManager">MonitorPreferencesManager</see>.
  /// </summary>
  internal interface IMonitorPreferencesManagerRegister
  {
    /// <summary>
    /// Gets existing instance or creates new and returns it.
    /// </summary>
    /// <param name="instanceId">
    /// Id of the EfacitatorFrame for which it is neccessary to return instance of MonitorPreferencesManager.
    /// </param>
    /// <returns>
    /// Instance of a <see cref="T:QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences.MonitorPreferencesManager">MonitorPreferencesManager</see> class.
    /// </returns>
    MonitorPreferencesManager Get(Guid instanceId);

    /// <summary>
    /// Releases instance of a <see cref="T:QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences.MonitorPreferencesManager">MonitorPreferencesManager</see> class.
    /// </summary>
    /// <param name="instanceId">
    /// ID of the instance which should be released.
    /// </param>
    void Release(Guid instanceId);
  }
}
