/*
 * Holds one description's preference values in memory as name-to-text pairs; setting a name again
 * replaces its text, and reading an absent name returns false instead of throwing.
 */
namespace QUAREVIA.Framework.Core.PreferencesContract
{
    using System.Collections.Generic;

    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
    /// Preference set held in memory.
    /// </summary>
    public class PreferenceSet : IPreferenceSet
    {
        /// <summary>
        /// Names are matched case-sensitively by the default string comparer, and a null name
        /// throws.
        /// </summary>
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        private PreferenceDescription _description;

        /// <summary>
        /// Creates an empty set of a description.
        /// </summary>
        public PreferenceSet(PreferenceDescription description)
        {
            _description = QUAREVIAUtils.EnsureArgumentNotNull(description, "description");
        }

        /// <inheritdoc />
        public PreferenceDescription Description
        {
            get { return _description; }
            // Replacing the description keeps the stored values, so the same values are
            // relabelled.
            set { _description = QUAREVIAUtils.EnsureArgumentNotNull(value, "value"); }
        }

        /// <inheritdoc />
        public bool TryGetString(string name, out string value)
        {
            return _values.TryGetValue(name, out value);
        }

        /// <inheritdoc />
        public void SetString(string name, string value)
        {
            // The indexer adds a new name or overwrites an existing one, so the last write wins;
            // null text is stored as is.
            _values[name] = value;
        }
    }
}
