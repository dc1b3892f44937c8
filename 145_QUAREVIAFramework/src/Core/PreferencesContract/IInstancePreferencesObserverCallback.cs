namespace QUAREVIA.Framework.Core.PreferencesContract
{
    /// <summary>
    /// Observer of the list of stored instances of a preference consumer
    /// (see <see cref="IPreferenceManager.SubscribeToInstancesListChange"/>).
    /// </summary>
    public interface IInstancePreferencesObserverCallback
    {
    }
}
