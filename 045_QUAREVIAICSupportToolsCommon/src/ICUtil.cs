using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Shell;
using QUAREVIA.Framework.Domain.DataContract.Exceptions;

namespace QUAREVIA.ICSupportTools.Common
{
    /// <summary>
    /// Class which contains functions for Configuration wizard application.
    /// </summary>
    public static class ICUtil
    {
        #region Const

        /// <summary>
        /// Directory name for PAC files importing.
        /// </summary>
        private const string IMPORT_PAC_DIRECTORY_NAME = "ImportPacs";

        #endregion

        /// <summary>
        /// The running application's folder. It is the default start point for PathFinder and the
        /// fallback root for locating INI files.
        /// </summary>
        private static readonly string _basePath = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Cached after the first successful load and never reset, so later PathFinder changes do
        /// not change which INI file is used.
        /// </summary>
        private static IniFile _quareviaIniFile;
        /// <summary>
        /// Shared with the lazy path in ensurePathFinderInitialized. Once any path getter has run,
        /// InitializePathFinder can no longer be called.
        /// </summary>
        private static bool _isPathFinderInitialized;

        public static void InitializePathFinder(string zallabexBinPath)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(zallabexBinPath, "zallabexBinPath");
            // Fails on a second call, and also after any getter has already initialized lazily.
            QUAREVIAUtils.Verify(!_isPathFinderInitialized, "PathFinder is already initialized.");

            initializePathFinder(zallabexBinPath);

            // Set only after success. If initialization throws, for example because the user
            // cancels the selection, a later call tries again.
            _isPathFinderInitialized = true;
        }

        public static IList<string> GetListOfKnownZallabexBinPaths()
        {
            // Case-insensitive, so a folder registered under both hives is listed once.
            var paths = new CaseInsensitiveStringSet();
            paths.UnionWith(getListOfKnownZallabexBinPaths(Registry.CurrentUser));
            paths.UnionWith(getListOfKnownZallabexBinPaths(Registry.LocalMachine));
            return paths.ToArray();
        }

        /// <summary>
        /// Returns the default value of each subkey under software\quarevia\paths, but only when
        /// that folder directly contains quarevia.exe. A missing key gives an empty list.
        /// </summary>
        private static IEnumerable<string> getListOfKnownZallabexBinPaths(RegistryKey registryKey)
        {
            var paths = new List<string>();

            using (var pathsRegistryKey = registryKey.OpenSubKey(@"software\quarevia\paths"))
            {
                if (pathsRegistryKey != null)
                {
                    foreach (var name in pathsRegistryKey.GetSubKeyNames())
                    {
                        using (var subKey1 = pathsRegistryKey.OpenSubKey(name))
                        {
                            if (subKey1 != null)
                            {
                                // GetValue(null) reads the unnamed default value. A value that is
                                // not a string becomes null and is skipped.
                                var defaultValue = subKey1.GetValue(null) as string; // registry key default value is targeted
                                if (!string.IsNullOrEmpty(defaultValue) && IsZallabexLocatedAtPath(defaultValue))
                                {
                                    paths.Add(defaultValue);
                                }
                            }
                        }
                    }
                }
            }

            return paths;
        }

        /// <summary>
        /// Retrieves serial number from QUAREVIA.ini.
        /// </summary>
        /// <returns>Serial number.</returns>
        public static string GetSerialNumber()
        {
            // Uses the null default with throwExceptionOnError left true, so a read failure throws
            // InvalidOperationException.
            return getValueFromIniFile(getQuareviaIniFile(), "QUAREVIAInfo", "SerialNumber");
        }

        /// <summary>
        /// Retrieves QUAREVIA Live Data User Id from QUAREVIA.ini.
        /// </summary>
        /// <returns>UserId.</returns>
        public static string GetZallabexLogin()
        {
            return getValueFromIniFile(getQuareviaIniFile(), "Client", "ID");
        }

        /// <summary>
        /// Gets the ZALLABEX application instance tag.
        /// </summary>
        /// <returns>ZALLABEX client instance tag.</returns>
        public static string GetZallabexAppInstanceTag()
        {
            // Same as above, but an empty string is the default instead of null.
            return getValueFromIniFile(getQuareviaIniFile(), "CQGUCtrl", "InstanceTag", string.Empty);
        }

        /// <summary>
        /// Retrieves QUAREVIA message for QUAREVIA's inter task messaging.
        /// </summary>
        /// <returns>Message for QUAREVIA's inter task messaging.</returns>
        public static string GetQuareviaIntertaskMessageString()
        {
            return getValueFromIniFile(getQuareviaIniFile(), "QUAREVIAInfo", "WM_QUAREVIA_INTERTASK");
        }

        /// <summary>
        /// Gets path of the last PAC import directory.
        /// </summary>
        /// <returns></returns>
        public static string GetLastImportPacFilePath()
        {
            // The default is computed before the INI read, so resolving the public folder runs
            // even when the key exists. If it fails, that exception propagates even though
            // throwExceptionOnError is false.
            return getValueFromIniFile(getQuareviaIniFile(), "DIO", "LastImportPathName", Path.Combine(GetZallabexPublicPath(), IMPORT_PAC_DIRECTORY_NAME), throwExceptionOnError: false);
        }

        public static bool GetCanEditCreatorDuringPacExport()
        {
            try
            {
                // Any failure, including failure to locate the INI file, is logged and turns into
                // false.
                return getQuareviaIniFile().ReadBoolValue("DIO", "CanEditCreatorDuringPacExport", false, IniFileOptions.NoOut);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to get from quarevia.ini file 'CanEditCreatorDuringPacExport' parameter.");
                return false;
            }
        }

        /// <summary>
        /// Gets path of the last PAC export directory.
        /// </summary>
        /// <returns></returns>
        public static string GetLastExportPacFilePath()
        {
            return getValueFromIniFile(getQuareviaIniFile(), "DIO", "LastExportPathName", Environment.GetFolderPath(Environment.SpecialFolder.Desktop), throwExceptionOnError: false);
        }

        /// <summary>
        /// Saves last import PAC path to quarevia.ini. If failed just logs error output preserving Log Level.
        /// </summary>
        /// <param name="filePath">Path of the last used PAC file.</param>
        public static void SetLastImportPacFilePath(string filePath)
        {
            try
            {
                // Stores the path exactly as given. The export setter stores only the containing
                // folder.
                setValueToIniFile(getQuareviaIniFile(), "DIO", "LastImportPathName", filePath);
            }
            catch (Exception ex)
            {
                Log.Error(ex, @"Failed to save last import file path '{0}'.", filePath);
            }
        }

        /// <summary>
        /// Saves last export PAC path directory to quarevia.ini. If failed just logs error output preserving Log Level.
        /// </summary>
        /// <param name="filePath">Path of the last used PAC file.</param>
        public static void SetLastExportPacFilePath(string filePath)
        {
            // Built outside the try, so an invalid path throws to the caller instead of being
            // logged.
            var filePathInfo = new FileInfo(filePath);

            try
            {
                setValueToIniFile(getQuareviaIniFile(), "DIO", "LastExportPathName", filePathInfo.Directory.FullName);
            }
            catch (Exception ex)
            {
                Log.Error(ex, @"Failed to save last export file path '{0}'.", filePath);
            }
        }

        /// <summary>
        /// Retrieves QUAREVIA live data version.
        /// </summary>
        /// <returns>QUAREVIA live data version string.</returns>
        public static string GetQuareviaVersion()
        {
            // Tries CurrentQUAREVIAVersion first and falls back to DataServerVersion when that is
            // empty or missing. Neither read throws, so the result can be null.
            var result = getValueFromIniFile(getQuareviaIniFile(), "QUAREVIAInfo", "CurrentQUAREVIAVersion", throwExceptionOnError: false);
            if (string.IsNullOrEmpty(result))
            {
                result = getValueFromIniFile(getQuareviaIniFile(), "DataServer", "DataServerVersion", throwExceptionOnError: false);
            }

            return result;
        }

        /// <summary>
        /// Retrieves a string value by given Key and parent Section names from quarevia.ini file.
        /// </summary>
        /// <param name="sectionName">Section name, in which Key is located.</param>
        /// <param name="keyName">Key, which name is used to retrieve value from quarevia.ini.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <param name="options">Options.</param>
        /// <param name="throwExceptionOnError">Indicates whether exception is thrown if value was NOT retrieved from INI file.</param>
        /// <returns>A string value from quarevia.ini file.</returns>
        public static string GetQuareviaIniValue(string sectionName, string keyName, string defaultValue, IniFileOptions options = IniFileOptions.None, bool throwExceptionOnError = false)
        {
            // The public getters default to not throwing, unlike the private helpers, which throw
            // by default.
            return getValueFromIniFile(getQuareviaIniFile(), sectionName, keyName, defaultValue, options, throwExceptionOnError);
        }

        /// <summary>
        /// Retrieves a boolean value by given Key and parent Section names from quarevia.ini file.
        /// </summary>
        /// <param name="sectionName">Section name, in which Key is located.</param>
        /// <param name="keyName">Key, which name is used to retrieve value from quarevia.ini.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <param name="options">Options.</param>
        /// <param name="throwExceptionOnError">Indicates whether exception is thrown if value was NOT retrieved from INI file.</param>
        /// <returns>A boolean value from quarevia.ini file.</returns>
        public static bool GetQuareviaIniBoolValue(string sectionName, string keyName, bool defaultValue, IniFileOptions options = IniFileOptions.None, bool throwExceptionOnError = false)
        {
            return getBoolValueFromIniFile(getQuareviaIniFile(), sectionName, keyName, defaultValue, options, throwExceptionOnError);
        }

        /// <summary>
        /// Retrieves a integer value by given Key and parent Section names from quarevia.ini file.
        /// </summary>
        /// <param name="sectionName">Section name, in which Key is located.</param>
        /// <param name="keyName">Key, which name is used to retrieve value from quarevia.ini.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <param name="options">Options.</param>
        /// <param name="throwExceptionOnError">Indicates whether exception is thrown if value was NOT retrieved from INI file.</param>
        /// <returns>An integer value from quarevia.ini file.</returns>
        public static int GetQuareviaIniIntValue(string sectionName, string keyName, int defaultValue, IniFileOptions options = IniFileOptions.None, bool throwExceptionOnError = false)
        {
            return getIntValueFromIniFile(getQuareviaIniFile(), sectionName, keyName, defaultValue, options, throwExceptionOnError);
        }

        /// <summary>
        /// Gets ZALLABEX log path.
        /// </summary>
        /// <returns>Full path of ZALLABEX log folder.</returns>
        public static string GetZallabexLogPath()
        {
            ensurePathFinderInitialized();
            // "log" is the value name passed to PathFinder. The first call to any of these getters
            // may show the installation selection dialog.
            return ZallabexPathFinder.GetRegistryValue("log");
        }

        /// <summary>
        /// Gets ZALLABEX 'bin' folder path.
        /// </summary>
        /// <returns>Full path of ZALLABEX 'bin' folder.</returns>
        public static string GetZallabexBinPath()
        {
            ensurePathFinderInitialized();
            return ZallabexPathFinder.GetRegistryValue("bin");
        }

        /// <summary>
        /// Gets ZALLABEX 'public' folder path.
        /// </summary>
        /// <returns></returns>
        public static string GetZallabexPublicPath()
        {
            ensurePathFinderInitialized();
            return ZallabexPathFinder.GetRegistryValue("public");
        }

        /// <summary>
        /// Gets ZALLABEX 'private' folder path.
        /// </summary>
        /// <returns></returns>
        public static string GetZallabexPrivatePath()
        {
            ensurePathFinderInitialized();
            return ZallabexPathFinder.GetRegistryValue("private");
        }

        /// <summary>
        /// Gets ZALLABEX 'temp' folder path.
        /// </summary>
        /// <returns>Full path of ZALLABEX 'temp' folder.</returns>
        public static string GetZallabexTempPath()
        {
            ensurePathFinderInitialized();
            return ZallabexPathFinder.GetRegistryValue("temp");
        }

        /// <summary>
        /// Gets ZALLABEX "import PAC queue" path.
        /// </summary>
        /// <returns></returns>
        public static string GetZallabexPacImportQueuePath()
        {
            // The result is a subfolder of the public folder, e.g. "<public>\importpacs\queue".
            return Path.Combine(GetZallabexPublicPath(), @"importpacs\queue");
        }

        /// <summary>
        /// Gets ZALLABEX Customer Experience Artifact path.
        /// </summary>
        /// <returns></returns>
        public static string GetZallabexCustomerExperienceArtifactPath()
        {
            return Path.Combine(GetZallabexPrivatePath(), @"custexp");
        }

        /// <summary>
        /// Gets path for ZALLABEX executable file 'quarevia.exe'.
        /// </summary>
        /// <returns>Full path of the ZALLABEX executable file.</returns>
        public static string GetQuareviaExePath()
        {
            return Path.Combine(GetZallabexBinPath(), "quarevia.exe");
        }

        /// <summary>
        /// Converts enablement from string to number representation.
        /// </summary>
        /// <param name="enablementString">String representation of enablement.</param>
        /// <returns>Number representation of enablement if enablement is valid or -1 otherwise.</returns>
        public static int ConvertEnablementToNumber(string enablementString)
        {
            int result;
            // Throws instead of returning -1 when the text is invalid.
            QUAREVIAUtils.Verify(TryConvertEnablementToNumber(enablementString, out result), "Failed to convert enablement from string to number representation.");
            return result;
        }

        /// <summary>
        /// Converts enablement from string to number representation.
        /// </summary>
        /// <param name="enablementString">String representation of enablement.</param>
        /// <param name="enablementNumber">Number representation of the enablement.</param>
        /// <returns><c>True</c> if enablement is valid or <c>false</c> otherwise.</returns>
        public static bool TryConvertEnablementToNumber(string enablementString, out int enablementNumber)
        {
            // Requires exactly three digits on each side of the hyphen, e.g. "012-034". Null input
            // throws from Match instead of returning false.
            var match = new Regex(@"^(?<num1>\d{3})\-(?<num2>\d{3})$").Match(enablementString);
            enablementNumber = 0;

            if (!match.Success)
            {
                return false;
            }

            // Three digits cannot overflow an int.
            var upperPart = int.Parse(match.Groups["num1"].Value);
            var lowerPart = int.Parse(match.Groups["num2"].Value);

            // Each part must be in 0..255.
            if (upperPart > 255 || lowerPart > 255)
            {
                return false;
            }

            // "012-034" gives 12 * 1000 + 34 = 12034. The range is 0..255255.
            enablementNumber = upperPart * 1000 + lowerPart;

            return true;
        }

        /// <summary>
        /// Converts enablement either from number to string representation.
        /// </summary>
        /// <param name="enablementNumber">Number representation of the enablement.</param>
        /// <returns>String representation of enablement if enablement is valid or null otherwise.</returns>
        public static string ConvertEnablementToString(int enablementNumber)
        {
            string result;
            QUAREVIAUtils.Verify(TryConvertEnablementToString(enablementNumber, out result), "Failed to convert enablement from number to string representation.");
            return result;
        }

        /// <summary>
        /// Converts enablement either from number to string representation.
        /// </summary>
        /// <param name="enablementNumber">Number representation of the enablement.</param>
        /// <param name="enablementString">String representation of enablement.</param>
        /// <returns><c>True</c> if enablement is valid or <c>false</c> otherwise.</returns>
        public static bool TryConvertEnablementToString(int enablementNumber, out string enablementString)
        {
            // -3 and -1 are special codes that TryConvertEnablementToNumber never produces, so
            // they do not round-trip.
            switch (enablementNumber)
            {
                case -3:
                    enablementString = string.Empty;
                    return true;

                case -1:
                    enablementString = "Can't View!";
                    return true;
            }

            enablementString = null;
            // All other negative numbers are invalid.
            if (enablementNumber < 0)
            {
                return false;
            }

            // 12034 gives 12 and 34.
            var upperPart = enablementNumber / 1000;
            var lowerPart = enablementNumber % 1000;

            // The lower part must also be at most 255: 12300 splits into 12 and 300 and is
            // rejected.
            if (upperPart < 0 || lowerPart < 0 || upperPart > 255 || lowerPart > 255)
            {
                return false;
            }

            // d3 pads each part to three digits, so 12034 becomes "012-034", the same form the
            // parser accepts.
            enablementString = string.Format("{0:d3}-{1:d3}", upperPart, lowerPart);

            return true;
        }

        /// <summary>
        /// Gets "Customer Experience" Agent launch information from "runner" configuration file.
        /// </summary>
        /// <param name="configFilePath">Path to the "runner" configuration file.</param>
        /// <returns>Launch information.</returns>
        public static CeAgentLaunchInfo GetCeAgentLaunchInfo(string configFilePath)
        {
            return new CeAgentLaunchInfoConfigParser(configFilePath).GetCeAgentLaunchInfo();
        }

        /// <summary>
        /// Gets "Customer Experience" "user permission to run" value.
        /// Will return:
        /// <c>true</c> if explicit permission was given;
        /// <c>false</c> if user was explicitly NOT allowed to run;
        /// <c>null</c> if the permission was not given explicitly (user was not prompted or was prompted and became undesisive).
        /// </summary>
        /// <returns></returns>
        public static bool? GetUserPermissionToRunCeAgent()
        {
            // Returns null when the key or value is missing, and also when the read fails (the
            // failure is logged).
            return readCeRegistryKeyValue<bool>("UserHasGivenPermission");
        }

        /// <summary>
        /// Sets "Customer Experience" "user permission to run" value.
        /// </summary>
        /// <param name="permissionGranted"></param>
        public static void SetUserPermissionToRunCeAgent(bool? permissionGranted)
        {
            // Null deletes the value, so later reads return null.
            writeCeRegistryKeyValue("UserHasGivenPermission", permissionGranted);
        }

        /// <summary>
        /// Gets "Customer Experience" suppress crash dialog until date.
        /// </summary>
        /// <returns></returns>
        public static DateTime? GetSuppressCrashReportDialogUntilDate()
        {
            return readCeRegistryKeyValue<DateTime>("SuppressCrashReportDialogUntilDate");
        }

        /// <summary>
        /// Sets "Customer Experience" suppress crash dialog until date.
        /// </summary>
        /// <param name="date"></param>
        public static void SetSuppressCrashReportDialogUntilDate(DateTime? date)
        {
            writeCeRegistryKeyValue("SuppressCrashReportDialogUntilDate", date);
        }

        /// <summary>
        /// Checks whether ZALLABEX is running by make use of known processes and the ZALLABEX root folder.
        /// </summary>
        /// <returns><c>True</c> if ZALLABEX processes are found under ZALLABEX root folder; <c>false</c> otherwise.</returns>
        public static bool IsZallabexRunning()
        {
            // Matches processes whose executable lies in the bin folder and whose lowercased name
            // is in AllProcessesNames, so that list must hold lowercase names.
            return ProcessUtil
                .GetProcessInfoListByDir(GetZallabexBinPath())
                .Any(processInfo => ZallabexConstants.AllProcessesNames.Contains(processInfo.Name.ToLowerInvariant()));
        }

        #region Private methods

        /// <summary>
        /// Gets string value from quarevia.ini by section and key names.
        /// </summary>
        /// <param name="iniFile">The specified INI file.</param>
        /// <param name="sectionName">Name of the section to search for the certain key.</param>
        /// <param name="keyName">A key to find value.</param>
        /// <param name="defaultValue">Default value to return if value was not return from INI file.</param>
        /// <param name="options">Options.</param>
        /// <param name="throwExceptionOnError">Indicates whether exception is thrown if value was NOT retrieved from INI file.</param>
        /// <returns>String value associated with a key in the specific section.</returns>
        private static string getValueFromIniFile(IniFile iniFile, string sectionName, string keyName, string defaultValue = null, IniFileOptions options = IniFileOptions.None, bool throwExceptionOnError = true)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(iniFile, "iniFile");

            try
            {
                return iniFile.ReadValue(sectionName, keyName, defaultValue, options);
            }
            catch (Exception ex)
            {
                var message = string.Format("Failed to get value from file {0} at [{1}].[{2}].", iniFile.FullName, sectionName, keyName);

                // When throwExceptionOnError is true, the exception is wrapped with the file and
                // key. Otherwise it is logged and the default is returned.
                if (throwExceptionOnError)
                {
                    throw new InvalidOperationException(message, ex);
                }

                Log.Error(ex, message);
            }

            return defaultValue;
        }

        /// <summary>
        /// Gets boolean value from quarevia.ini by section and key names.
        /// </summary>
        /// <param name="iniFile">The specified INI file.</param>
        /// <param name="sectionName">Name of the section to search for the certain key.</param>
        /// <param name="keyName">A key to find value.</param>
        /// <param name="defaultValue">Default value to return if value was not return from INI file.</param>
        /// <param name="options">Options.</param>
        /// <param name="throwExceptionOnError">Indicates whether exception is thrown if value was NOT retrieved from INI file.</param>
        /// <returns>Boolean value associated with a key in the specific section.</returns>
        private static bool getBoolValueFromIniFile(IniFile iniFile, string sectionName, string keyName, bool defaultValue, IniFileOptions options, bool throwExceptionOnError)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(iniFile, "iniFile");

            try
            {
                return iniFile.ReadBoolValue(sectionName, keyName, defaultValue, options);
            }
            catch (Exception ex)
            {
                var message = string.Format("Failed to get bool value from file {0} at [{1}].[{2}].", iniFile.FullName, sectionName, keyName);

                if (throwExceptionOnError)
                {
                    throw new InvalidOperationException(message, ex);
                }

                Log.Error(ex, message);
            }

            return defaultValue;
        }

        /// <summary>
        /// Gets integer value from quarevia.ini by section and key names.
        /// </summary>
        /// <param name="iniFile">The specified INI file.</param>
        /// <param name="sectionName">Name of the section to search for the certain key.</param>
        /// <param name="keyName">A key to find value.</param>
        /// <param name="defaultValue">Default value to return if value was not return from INI file.</param>
        /// <param name="options">Options.</param>
        /// <param name="throwExceptionOnError">Indicates whether exception is thrown if value was NOT retrieved from INI file.</param>
        /// <returns>Integer value associated with a key in the specific section.</returns>
        private static int getIntValueFromIniFile(IniFile iniFile, string sectionName, string keyName, int defaultValue, IniFileOptions options, bool throwExceptionOnError)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(iniFile, "iniFile");

            try
            {
                return iniFile.ReadIntValue(sectionName, keyName, defaultValue, options);
            }
            catch (Exception ex)
            {
                var message = string.Format("Failed to get int value from file {0} at [{1}].[{2}].", iniFile.FullName, sectionName, keyName);

                if (throwExceptionOnError)
                {
                    throw new InvalidOperationException(message, ex);
                }

                Log.Error(ex, message);
            }

            return defaultValue;
        }

        /// <summary>
        /// Sets supplied value to INI file specified by section and key names.
        /// </summary>
        /// <param name="iniFile">The specified INI file.</param>
        /// <param name="sectionName">Name of the section to search for the certain key.</param>
        /// <param name="keyName">A key to find value.</param>
        /// <param name="value">Value this needs to be stored.</param>
        private static void setValueToIniFile(IniFile iniFile, string sectionName, string keyName, string value)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(iniFile, "iniFile");

            try
            {
                iniFile.WriteValue(sectionName, keyName, value);
            }
            catch (Exception exception)
            {
                // Always throws on failure. The public PAC-path setters catch and log it.
                throw new InvalidOperationException(string.Format("Failed to set value to file {0} at [{1}].[{2}].", iniFile.FullName, sectionName, keyName), exception);
            }
        }

        /// <summary>
        /// Gets quarevia.ini file.
        /// </summary>
        /// <returns>quarevia.ini file.</returns>
        private static IniFile getQuareviaIniFile()
        {
            // Only a successful load is cached; a failed lookup is retried on the next call.
            return _quareviaIniFile ?? (_quareviaIniFile = getIniFile("private", "quarevia.ini", "private"));
        }

        /// <summary>
        /// Gets specified INI file..
        /// </summary>
        /// <param name="locationRegistryKey">Registry key that is used to look for INI file.</param>
        /// <param name="iniFileName">The INI file name.</param>
        /// <param name="localPath">A path relative to the startup directory that is used to look for INI file if there is no registry key.</param>
        /// <returns>INI file.</returns>
        private static IniFile getIniFile(string locationRegistryKey, string iniFileName, string localPath)
        {
            string iniFilePath = null;

            try
            {
                // Only FindZallabexPathException is caught. Other initialization failures (no
                // installation found, selection cancelled) propagate.
                ensurePathFinderInitialized();
                iniFilePath = ZallabexPathFinder.GetRegistryValue(locationRegistryKey);
            }
            catch (FindZallabexPathException exception)
            {
                Log.Debug(exception, @"Failed to get '{0}' path from ZallabexPathFinder.", locationRegistryKey);
            }

            if (!string.IsNullOrEmpty(iniFilePath))
            {
                // A value ending in a separator has no file name and must be an existing folder.
                // Any other value must be an existing file or folder. Otherwise the local fallback
                // is used.
                var fileName = Path.GetFileName(iniFilePath);
                if (string.IsNullOrEmpty(fileName))
                {
                    if (!Directory.Exists(iniFilePath))
                    {
                        iniFilePath = null;
                    }
                }
                else if (!File.Exists(iniFilePath) && !Directory.Exists(iniFilePath))
                {
                    iniFilePath = null;
                }
            }

            if (string.IsNullOrEmpty(iniFilePath))
            {
                // The fallback is relative to the application folder, e.g. "<base>\private".
                iniFilePath = Path.Combine(_basePath, localPath);
            }

            // A path ending in a separator or naming an existing folder gets the file name
            // appended, e.g. "C:\x\private\" becomes "C:\x\private\quarevia.ini".
            if (string.IsNullOrEmpty(Path.GetFileName(iniFilePath)) || Directory.Exists(iniFilePath))
            {
                iniFilePath = Path.Combine(iniFilePath, iniFileName);
            }

            // A missing file throws; no INI file is ever created.
            QUAREVIAUtils.Verify(File.Exists(iniFilePath), "{0} not found.", iniFilePath);

            return new IniFile(iniFilePath);
        }

        private static bool IsZallabexLocatedAtPath(string path)
        {
            return File.Exists(Path.Combine(path, "quarevia.exe"));
        }

        private static void initializePathFinder(string roamingStartPath)
        {
            var path = roamingStartPath;

            // The search order is: the given folder, its parent, then installations registered in
            // the registry.
            if (!IsZallabexLocatedAtPath(path))
            {
                try
                {
                    // For a root folder Parent is null. The exception is logged and the path stays
                    // unchanged.
                    path = new DirectoryInfo(path).Parent.FullName; // .e.g. ".\bin" => "."
                }
                catch (Exception exception)
                {
                    Log.Warn(exception, "Failed to get parent directory for path: {0}.", path);
                }

                if (!IsZallabexLocatedAtPath(path))
                {
                    // cannot find ZALLABEX – it's OK, let user decide
                    var knownZallabexBinPaths = GetListOfKnownZallabexBinPaths();

                    // A single registered installation is used without asking the user.
                    if (knownZallabexBinPaths.Count == 1)
                    {
                        path = knownZallabexBinPaths[0];
                    }
                    else if (knownZallabexBinPaths.Count >= 1)
                    {
                        var selectionForm = new ItemSelectionForm { Text = "Select installation of ZALLABEX" };
                        path = selectionForm.ShowDialogForItemSelection(knownZallabexBinPaths);
                    }
                    else
                    {
                        throw new InvalidOperationException("No known ZALLABEX detected.");
                    }
                }
            }

            // Initialize checks again for quarevia.exe and throws if it is missing.
            ZallabexPathFinder.Initialize(path);
        }

        private static void ensurePathFinderInitialized()
        {
            // The first path or INI access initializes from the application folder, which may show
            // the selection dialog.
            if (!_isPathFinderInitialized)
            {
                initializePathFinder(_basePath); // Use only base path here! Because this is default app path
                _isPathFinderInitialized = true;
            }
        }

        /// <summary>
        /// Reads "Customer Experience" registry key value of the specified type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="keyName"></param>
        /// <returns></returns>
        private static T? readCeRegistryKeyValue<T>(string keyName) where T : struct
        {
            try
            {
                // Reads only from the current user's hive.
                using (var key = Registry.CurrentUser.OpenSubKey(ZallabexConstants.GetCeRegistryRootKey()))
                {
                    if (key != null)
                    {
                        var keyValueObject = key.GetValue(keyName);
                        // Values written by SetValue for bool or DateTime are stored as text and
                        // parsed back with the current culture. A failed parse is logged and
                        // yields null.
                        return keyValueObject == null ? (T?)null : (T)Convert.ChangeType(keyValueObject, typeof(T));
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Failed to read value of CE registry key: {0}.", keyName);
            }

            return null;
        }

        /// <summary>
        /// Writes "Customer Experience" registry key value of the specified type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="keyName"></param>
        /// <param name="keyValue"></param>
        private static void writeCeRegistryKeyValue<T>(string keyName, T? keyValue) where T : struct
        {
            try
            {
                // Creates the key if it is missing, so the first write succeeds on a fresh
                // profile.
                using (var key = Registry.CurrentUser.CreateSubKey(ZallabexConstants.GetCeRegistryRootKey()))
                {
                    QUAREVIAUtils.VerifyNotNull(key, "Failed to open/create registry key: '{0}'.", ZallabexConstants.GetCeRegistryRootKey());

                    if (!keyValue.HasValue)
                    {
                        // false means no exception is thrown when the value is already absent.
                        key.DeleteValue(keyName, false);
                    }
                    else
                    {
                        // Non-integer structs are stored as their ToString() text, e.g. "True" for
                        // a bool.
                        key.SetValue(keyName, keyValue.Value);
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Failed to write value of CE registry key: {0}.", keyName);
            }
        }

        #endregion
    }
}
