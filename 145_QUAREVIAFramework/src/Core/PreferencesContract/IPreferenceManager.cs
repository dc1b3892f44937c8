namespace QUAREVIA.Framework.Core.PreferencesContract
{
    using QUAREVIA.Framework.Core.ComponentsContract;
    using QUAREVIA.Framework.Core.PreferencesContract.Consumer;

    /// <summary>
    /// Stores preference sets by description (consumer name, version and instance id) and notifies
    /// the consumers subscribed to a description when its set changes.
    /// </summary>
    public interface IPreferenceManager
    {
        /// <summary>
        /// Gets the stored preference set of a description; an empty set when nothing is stored.
        /// </summary>
        IPreferenceSet GetPreferences(PreferenceDescription preferenceDescription);

        /// <summary>
        /// Stores a preference set and notifies the subscribers the applying style reaches.
        /// </summary>
        void SetPreferences(IPreferenceSet preferenceSet, PreferenceApplyingStyle applyingStyle, string groupName);

        /// <summary>
        /// Subscribes a consumer to the changes of a description within a group.
        /// </summary>
        void SubscribeToChange(PreferenceDescription preferenceDescription, IPreferenceConsumerCallback preferenceConsumer, string groupName);

        /// <summary>
        /// Unsubscribes a consumer from the changes of a description within a group.
        /// </summary>
        void UnsubscribeFromChange(PreferenceDescription preferenceDescription, IPreferenceConsumerCallback preferenceConsumer, string groupName);

        /// <summary>
        /// Unsubscribes a consumer from the changes of a description in every group.
        /// </summary>
        void UnsubscribeFromChange(PreferenceDescription preferenceDescription, IPreferenceConsumerCallback preferenceConsumer);

        /// <summary>
        /// Registers the preference configuration (e.g. version converters) given as XML.
        /// </summary>
        void RegisterConfiguration(IComponentManager componentManager, string configurationXml);

        /// <summary>
        /// Registers the preference configuration read from a file.
        /// </summary>
        void RegisterConfigurationFile(IComponentManager componentManager, string fileName);

        /// <summary>
        /// Creates an empty preference set of a description.
        /// </summary>
        IPreferenceSet CreateEmptyPreferenceSet(PreferenceDescription preferenceDescription);

        /// <summary>
        /// Converts a preference set of an older version with the registered version converters.
        /// </summary>
        IPreferenceSet Convert(IPreferenceSet preferenceSet);

        /// <summary>
        /// Deletes the stored preference set of a description.
        /// </summary>
        void DeletePreferences(PreferenceDescription preferenceDescription);

        /// <summary>
        /// Gets the descriptions of all stored instances of a consumer.
        /// </summary>
        PreferenceDescription[] GetInstancePreferenceDescriptions(string consumerName);

        /// <summary>
        /// Subscribes an observer to the changes of the list of instances of a consumer.
        /// </summary>
        void SubscribeToInstancesListChange(IInstancePreferencesObserverCallback instancePreferencesObserver, string consumerName);

        /// <summary>
        /// Unsubscribes an observer from the changes of the list of instances of a consumer.
        /// </summary>
        void UnsubscribeFromInstancesListChange(IInstancePreferencesObserverCallback instancePreferencesObserver, string consumerName);
    }
}
