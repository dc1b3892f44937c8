using System.IO;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.DotNetFrameworkContract;

namespace QUAREVIA.Framework.Interop.Components
{
    /// <summary>
    /// The client's configuration files.
    /// </summary>
    public static class ZallabexConfigurationManager
    {
        private const string QUAREVIA_INI_FILE_NAME = "quarevia.ini";

        /// <summary>
        /// The client's settings file, quarevia.ini in <see cref="DomainEnvironment.PrivateDirectory"/>;
        /// null while the host has not set that directory.
        /// </summary>
        public static IniFile GetQuareviaIniFile()
        {
            string directory = DomainEnvironment.PrivateDirectory;
            if (string.IsNullOrEmpty(directory))
            {
                Log.Warn("[ZallabexConfigurationManager.GetQuareviaIniFile] The private directory is not set.");
                return null;
            }

            return new IniFile(Path.Combine(directory, QUAREVIA_INI_FILE_NAME));
        }
    }
}
