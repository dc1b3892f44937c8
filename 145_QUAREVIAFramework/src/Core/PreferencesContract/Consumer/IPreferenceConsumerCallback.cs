namespace QUAREVIA.Framework.Core.PreferencesContract.Consumer
{
    /// <summary>
    /// Subscriber to the changes of a stored preference set
    /// (see <see cref="IPreferenceManager.SubscribeToChange"/>).
    /// </summary>
    public interface IPreferenceConsumerCallback
    {
        /// <summary>
        /// Called with the new set after the set the subscriber watches has been saved.
        /// </summary>
        void PreferencesChanged(IPreferenceSet preferenceSet);
    }
}
