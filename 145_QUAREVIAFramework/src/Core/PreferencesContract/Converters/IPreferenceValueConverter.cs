namespace QUAREVIA.Framework.Core.PreferencesContract.Converters
{
    /// <summary>
    /// Turns a preference value into its stored text and back.
    /// </summary>
    public interface IPreferenceValueConverter
    {
        /// <summary>
        /// The stored text of a value.
        /// </summary>
        string Serialize(object value);

        /// <summary>
        /// The value of a stored text.
        /// </summary>
        object Deserialize(string value);
    }
}
