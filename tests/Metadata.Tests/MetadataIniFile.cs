/*
 * Keeps ini values in one dictionary keyed by section and key joined with a slash, ignoring the
 * file identifier, so every identifier shares the same values.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Service.IniFileContract;

namespace Metadata.Tests
{
    /// <summary>The ini settings the host hands the metadata provider, kept in memory.</summary>
    public sealed class MetadataIniFile : IIniFile
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public string GetValue(string section, string key, string defaultValue, IniFileIdentifier iniFileIdentifier = IniFileIdentifier.Auto)
        {
            string value;
            // A key that was never set gives defaultValue.
            return _values.TryGetValue(section + "/" + key, out value) ? value : defaultValue;
        }

        public void SetValue(string section, string key, string value, IniFileIdentifier iniFileIdentifier = IniFileIdentifier.Auto)
        {
            _values[section + "/" + key] = value;
        }
    }
}
