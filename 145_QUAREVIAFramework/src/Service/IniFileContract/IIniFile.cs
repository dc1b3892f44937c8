namespace QUAREVIA.Framework.Service.IniFileContract
{
    /// <summary>
    /// The application's ini settings (quarevia.ini). Failures to read or write throw
    /// InvalidOperationException.
    /// </summary>
    public interface IIniFile
    {
        /// <summary>
        /// Gets a value, or <paramref name="defaultValue"/> when the key is absent.
        /// </summary>
        string GetValue(string section, string key, string defaultValue, IniFileIdentifier iniFileIdentifier = IniFileIdentifier.Auto);

        /// <summary>
        /// Sets a value.
        /// </summary>
        void SetValue(string section, string key, string value, IniFileIdentifier iniFileIdentifier = IniFileIdentifier.Auto);
    }
}
