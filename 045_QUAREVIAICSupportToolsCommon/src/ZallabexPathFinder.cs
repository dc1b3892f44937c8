using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Shell;
using QUAREVIA.Framework.Domain.DataContract.Exceptions;

namespace QUAREVIA.ICSupportTools.Common
{
    /// <summary>
    /// Generic class for interactions with PathFinder.
    /// It uses 'PFDll.dll' which is a C++ Dynamic Link Library.
    /// PathFinder finds "installation registry values", which are usually stored in "HKEY_LOCAL_MACHINE\Software\QUAREVIA\Paths\"
    /// If PathFinder can't find one, it checks Alias section AND General section of 'roaming.ini'.
    /// </summary>
    public sealed class ZallabexPathFinder : MacroInterpreterPrimitive
    {
        /// <summary>
        /// PathFinder module name.
        /// </summary>
        const string PathFinderModuleName = "PFDll.dll";

        /// <summary>
        /// Maximum length of path.
        /// </summary>
        const int MAX_PATH_LENGTH = 260;

        /// <summary>
        /// Set only by Initialize. While null, each lookup finds the folder from a running client
        /// process instead.
        /// </summary>
        private static string _pathToZallabex;

        public override string SectionName => "ZallabexPathFinder";

        #region Interop (Implemented bu QUAREVIA) functions
        /// <summary>
        /// Implemented bu QUAREVIA.
        /// Sets the path that is used to search for ZALLABEX registry values.
        /// </summary>
        /// <param name="location">Path that is used to search for ZALLABEX registry values.</param>
        [DllImport(PathFinderModuleName, EntryPoint = "PFSetModuleLocation", CharSet = CharSet.None, ExactSpelling = false)]
        static extern bool PFSetModuleLocation([MarshalAs(UnmanagedType.LPStr)] string location);

        /// <summary>
        /// Implemented bu QUAREVIA.
        /// Finds ZALLABEX registry value.
        /// </summary>
        /// <param name="valueName">Registry value name that will be read.</param>
        /// <param name="result">Buffer that will be filled with the result.</param>
        /// <param name="maxpath">Maximum size for location</param>
        [DllImport(PathFinderModuleName, EntryPoint = "PFFindPath", CharSet = CharSet.None, ExactSpelling = false)]
        static extern bool PFFindPath([MarshalAs(UnmanagedType.LPStr)] string valueName, [MarshalAs(UnmanagedType.LPStr)]StringBuilder result, uint maxpath);

        /// <summary>
        /// Implemented bu QUAREVIA.
        /// Sets ZALLABEX registry value.
        /// </summary>
        /// <param name="valueName">Registry value name that will be set.</param>
        /// <param name="value">New registry value.</param>
        [DllImport(PathFinderModuleName, EntryPoint = "PFSetPath", ExactSpelling = false)]
        static extern bool PFSetPath([MarshalAs(UnmanagedType.LPStr)] string valueName, [MarshalAs(UnmanagedType.LPStr)] string value);

        /// <summary>
        /// Implemented bu QUAREVIA.
        /// Gets ZALLABEX registry value.
        /// </summary>
        /// <param name="key">Registry value name that will be read.</param>
        /// <param name="result">Buffer that will be filled with the result.</param>
        /// <param name="max_size">Maximum size of buffer.</param>
        [DllImport(PathFinderModuleName, EntryPoint = "PFGetPath", ExactSpelling = false)]
        static extern bool PFGetPath([MarshalAs(UnmanagedType.LPStr)] string key, [MarshalAs(UnmanagedType.LPStr)]StringBuilder result, uint max_size);
        #endregion

        /// <summary>
        /// Gets registry values by registry value name.
        /// </summary>
        /// <param name="valueName">Registry value name that will be read.</param>
        /// <returns>Macro value (registry value) if found or an empty array otherwise.</returns>
        [DebuggerStepThrough]
        public override string[] GetMacroValues(string valueName)
        {
            // Callers get one value or an empty array; lookup failures are never thrown from here.
            try
            {
                return new[]
                {
                    GetRegistryValue(valueName)
                };
            }
            catch (FindZallabexPathException)
            {
                // There are cases when bootstrapper is intentionally launching ZALLABEX before "fixing" PathFinder.
                // For such cases according to QUAREVIA's practice, this exception is "swallowed".
            }
            catch (Exception exception)
            {
                // Every other failure is logged at debug level only, so a missing value looks the
                // same as an empty result.
                Log.Debug(exception, "Failed to get paths for '{0}' value.", valueName);
            }

            // An empty array, not null, means no value was found.
            return new string[0];
        }




        #region  Public Methods
        /// <summary>
        /// Gets registry value by registry value name.
        /// </summary>
        /// <param name="registryValueName">Registry value name that will be read.</param>
        /// <param name="pathToZallabex">PathFinder initial path that is used to search for ZALLABEX registry values.</param>
        /// <returns>String representation of the registry value.</returns>
        public static string GetRegistryValue(string registryValueName, string pathToZallabex)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(registryValueName, "registryValueName");

            // An explicit path wins over the stored one. When both are null, the folder comes from
            // the first running client process found.
            pathToZallabex = initializePathFinder(pathToZallabex ?? _pathToZallabex);

            // The capacity and the size passed to PFFindPath are the same constant, so change them
            // together.
            var value = new StringBuilder(MAX_PATH_LENGTH);

            // The native call fills the buffer only on success. On failure the message names both
            // the value and the folder that was searched.
            if (!PFFindPath(registryValueName, value, MAX_PATH_LENGTH))
            {
                throw new FindZallabexPathException(string.Format("Failed to find registry value with name [{0}] for process with path [{1}].", registryValueName, pathToZallabex));
            }

            return value.ToString();
        }

        /// <summary>
        /// Gets registry value by registry value name.
        /// </summary>
        /// <param name="registryValueName">Registry value name that will be read.</param>
        /// <returns>String representation of the registry value.</returns>
        public static string GetRegistryValue(string registryValueName)
        {
            // Uses the folder from Initialize, or process discovery if Initialize was never
            // called.
            return GetRegistryValue(registryValueName, _pathToZallabex);
        }

        /// <summary>
        /// Sets registry value by registry value name.
        /// </summary>
        /// <param name="registryValueName">Registry value name that will be written.</param>
        /// <param name="registryValue">Registry value that will be written to.</param>
        public static void SetRegistryValue(string registryValueName, string registryValue)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(registryValueName, "registryValueName");
            // An empty value is rejected, so this cannot be used to clear a registry value.
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(registryValue, "registryValue");

            // Writes always go through the stored folder or process discovery; no folder can be
            // passed in.
            var pathToZallabex = initializePathFinder(_pathToZallabex);

            QUAREVIAUtils.Verify(PFSetPath(registryValueName, registryValue), "Failed to set registry value [{0}] with name [{1}] for process with path [{2}].", registryValue, registryValueName, pathToZallabex);
        }
        #endregion

        /// <summary>
        /// Initializes PathFinder if required and returns path that will be used.
        /// </summary>
        /// <param name="pathToZallabex">Path to ZALLABEX where process is expected to be running.</param>
        /// <returns>Path that is used by PathFinder.</returns>
        private static string initializePathFinder(string pathToZallabex)
        {
            // Process names are tried in the order of AllProcessesNames. Within a name, only the
            // first matching process counts, so the result is arbitrary when several installations
            // are running.
            if (pathToZallabex == null)
            {
                foreach (var processName in ZallabexConstants.AllProcessesNames)
                {
                    var quareviaProcesses = ProcessUtil.GetProcessInfoListByName(processName);
                    if (!quareviaProcesses.IsEmpty())
                    {
                        pathToZallabex = Path.GetDirectoryName(quareviaProcesses[0].ExecutableFileFullPath);
                        break;
                    }
                }

                // The lookup found no running process, or the process has no usable executable
                // path.
                if (string.IsNullOrEmpty(pathToZallabex))
                {
                    throw new ZallabexNotStartedException();
                }
            }

            // Have to set path and call the function every time because client can start ZALLABEX at path 'X' and then ZALLABEX at path 'Y'.
            // Then client will look for strategies despite they are at path 'Y'.
            QUAREVIAUtils.Verify(PFSetModuleLocation(pathToZallabex), "Failed to set ZALLABEX location in PathFinder.");

            // Returns the folder actually used, so error messages can name it.
            return pathToZallabex;
        }

        /// <summary>
        /// Initializes static class to use for static default functionality.
        /// </summary>
        /// <param name="pathToZallabex">ZALLABEX 'bin' folder path.</param>
        public static void Initialize(string pathToZallabex)
        {
            // The folder must directly contain quarevia.exe; a parent folder is rejected. A null
            // path throws from Path.Combine.
            QUAREVIAUtils.Verify(File.Exists(Path.Combine(pathToZallabex, "quarevia.exe")), "'{0}' not found in path '{1}'.", "quarevia.exe", pathToZallabex);

            // Stored for all later static calls on every thread, and replaced on each call.
            _pathToZallabex = pathToZallabex;
        }
    }
}
