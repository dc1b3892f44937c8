namespace QUAREVIA.Framework.Core.PreferencesContract
{
    /// <summary>
    /// Named preference values, as text, of one preference description.
    /// </summary>
    public interface IPreferenceSet
    {
        /// <summary>
        /// The description the values belong to.
        /// </summary>
        PreferenceDescription Description { get; set; }

        /// <summary>
        /// Gets a value; returns false when the set has none of that name.
        /// </summary>
        bool TryGetString(string name, out string value);

        /// <summary>
        /// Sets a value.
        /// </summary>
        void SetString(string name, string value);
    }
}
