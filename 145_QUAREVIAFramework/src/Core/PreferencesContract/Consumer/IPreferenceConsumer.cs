namespace QUAREVIA.Framework.Core.PreferencesContract.Consumer
{
    using System;

    /// <summary>
    /// Object whose values are stored as a preference set.
    /// </summary>
    public interface IPreferenceConsumer
    {
        /// <summary>
        /// Raised after the values were changed by a save of a subscribed group.
        /// </summary>
        event EventHandler Updated;

        /// <summary>
        /// Loads the values and subscribes to the changes of a group.
        /// </summary>
        void LoadAndSubscribe(string groupName = "");

        /// <summary>
        /// Subscribes to the changes of a group.
        /// </summary>
        void Subscribe(string groupName);

        /// <summary>
        /// Unsubscribes from every group.
        /// </summary>
        void Unsubscribe();

        /// <summary>
        /// Saves the values for the subscribers of the empty group.
        /// </summary>
        void Save();

        /// <summary>
        /// Deletes the stored values.
        /// </summary>
        void Delete();
    }
}
