// Stand-in for the native host application (not part of this code and not rebuilt): the host's ini
// settings service.

using System;
using System.IO;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.IniFileContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The client's ini settings as the host serves them: every value lives in quarevia.ini in the
    /// private folder, whichever file identifier is asked for.
    /// </summary>
    public sealed class HostIniFile : IIniFile
    {
        private readonly IniFile _iniFile;

        /// <summary>
        /// Serves the settings of the ini file at <paramref name="fileName"/>.
        /// </summary>
        public HostIniFile(string fileName)
        {
            _iniFile = new IniFile(fileName);
        }

        /// <inheritdoc />
        public string GetValue(string section, string key, string defaultValue, IniFileIdentifier iniFileIdentifier = IniFileIdentifier.Auto)
        {
            try
            {
                return _iniFile.ReadValue(section, key, defaultValue);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                throw new InvalidOperationException(string.Format("[{0}] {1} can't be read from {2}.", section, key, _iniFile.FullName), ex);
            }
        }

        /// <inheritdoc />
        public void SetValue(string section, string key, string value, IniFileIdentifier iniFileIdentifier = IniFileIdentifier.Auto)
        {
            try
            {
                _iniFile.WriteValue(section, key, value);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                throw new InvalidOperationException(string.Format("[{0}] {1} can't be written to {2}.", section, key, _iniFile.FullName), ex);
            }
        }
    }
}
