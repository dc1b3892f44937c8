namespace QUAREVIA.Framework.Core.PreferencesContract
{
    /// <summary>
    /// Converts stored preference sets of a range of versions of a consumer to a newer version.
    /// </summary>
    public interface IPreferenceVersionConverter
    {
        /// <summary>
        /// Lowest version converted.
        /// </summary>
        uint LowerVersion { get; }

        /// <summary>
        /// Highest version converted.
        /// </summary>
        uint UpperVersion { get; }

        /// <summary>
        /// Version of the converted sets.
        /// </summary>
        uint ResultVersion { get; }

        /// <summary>
        /// Converts a set; the result's description carries <see cref="ResultVersion"/>.
        /// </summary>
        IPreferenceSet Convert(IPreferenceSet preferenceSet);
    }
}
