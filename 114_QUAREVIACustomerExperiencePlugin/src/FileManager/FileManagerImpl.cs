/*
 * Runs as an agent plugin with two jobs. The constructor registers two on-demand requests: one
 * zips files matched by path masks, and one backs up named event logs into a temp folder and zips
 * them, both through the static collect helpers. Start blocks in a loop while IsRunning. Each time
 * the INI interval elapses, it rereads tracked INI values and reports only changed ones. Change
 * tracking is kept across passes in two dictionaries: write times by file path and last reported
 * values by property name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Diagnostics;

using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.CustomerExperience.Plugins.PCProperties;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.CustomerExperience.Plugins.FileManager
{
    /// <summary>
    /// Customer Experience File Manager plugin implementation. Handles "Collect Files" and "Collect Event Log" data request types.
    /// </summary>
    [ComponentDescription(10, "File Manager", CommonConfigurationType = typeof(BaseComponentConfiguration), PacConfigurationType = typeof(FileManagerConfiguration))]
    public class FileManagerImpl : BaseAgentPlugin
    {
        /// <summary>
        /// Lets collectFiles own creation of the FileCollector while each caller picks which
        /// collect method runs on it.
        /// </summary>
        private delegate FileCollectionResult FileCollectionDelegate(FileCollector fileCollector);

        #region Constants and Fields

        // 'File collection by request': textual constants
        private const string FILE_COLLECTOR_DATA_REQUEST_NAME = "Collect Files";
        private const string EVENT_LOG_COLLECTOR_DATA_REQUEST_NAME = "Collect Event Log";

        /// <summary>
        /// Filled with the log name, so the log System yields System_EventLog.evtx before invalid
        /// file name characters are stripped.
        /// </summary>
        private const string EVENT_LOG_BACKUP_FILE_NAME_FORMAT = "{0}_EventLog.evtx";
        /// <summary>
        /// Filled with a new Guid, giving each event log request its own temp folder.
        /// </summary>
        private const string TEMP_DIRECTORY_NAME_FORMAT = "ce_{0}";

        // Data element names
        private readonly string _fileCollectorDataElementName;
        /// <summary>
        /// Computed once in the constructor; every entry a request returns, errors included, uses
        /// one of these names.
        /// </summary>
        private readonly string _eventLogCollectorDataElementName;

        /// <summary>
        /// Last write time seen per resolved INI path; a path missing here counts as modified, so
        /// each file's first check always reads it.
        /// </summary>
        private readonly Dictionary<string, DateTime> _iniFilesModificationTimeStamps = new Dictionary<string, DateTime>();
        /// <summary>
        /// Last value reported per INI property name, so an unchanged value is not reported again
        /// after its file is touched.
        /// </summary>
        private readonly Dictionary<string, string> _lastIniValues = new Dictionary<string, string>();

        private TickCounter _iniCheckTickCounter;

        #endregion // Constants and Fields

        #region Constructor

        public FileManagerImpl()
        {
            // Register data requests:
            //  - "File collection by request"
            //  - "Event Log collection by request"
            RegisterDataRequest(
                new DataRequest(
                    1,
                    FILE_COLLECTOR_DATA_REQUEST_NAME,
                    typeof(FileManagerCollectFilesDataRequestConfiguration),
                    collectFilesByRequest
                )
            );
            RegisterDataRequest(
                new DataRequest(
                    2,
                    EVENT_LOG_COLLECTOR_DATA_REQUEST_NAME,
                    typeof(FileManagerCollectEventLogDataRequestConfiguration),
                    collectEventLogByRequest
                    )
                );

            // Initialize data element names
            _fileCollectorDataElementName = PluginConfigurationBase.GetDataElementName(this, FILE_COLLECTOR_DATA_REQUEST_NAME);
            _eventLogCollectorDataElementName = PluginConfigurationBase.GetDataElementName(this, EVENT_LOG_COLLECTOR_DATA_REQUEST_NAME);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts plugin processing.
        /// </summary>
        /// <param name="config">Plugin configuration.</param>
        public override void Start(IAgentPluginConfiguration config)
        {
            // Runs first; Configuration is read only after it, and the cast throws
            // InvalidCastException for any other configuration type.
            base.Start(config);

            FileManagerConfiguration componentConfig = (FileManagerConfiguration)Configuration;
            // INI paths are resolved once here, so a file that appears or moves later is not
            // picked up until the next Start.
            Dictionary<string, string> iniPropertyFilePaths = getIniPropertyFilePaths(componentConfig);

            _iniCheckTickCounter = new TickCounter(componentConfig.IniCheckInterval);
            // Blocks the calling thread until IsRunning turns false.
            while (IsRunning)
            {
                if (_iniCheckTickCounter.IsElapsedSinceLastCheck())
                {
                    // Built fresh on each elapsed interval and passed on even when empty, that is
                    // when no tracked value changed.
                    var dataElements = new List<DataElement>();
                    foreach (var iniPropertyConfig in componentConfig.IniPropertyConfigurations)
                    {
                        // Read failures come back as error elements rather than exceptions, so one
                        // bad property does not stop the rest.
                        dataElements.AddRange(getModifiedIniValues(iniPropertyConfig, iniPropertyFilePaths));
                    }
                    try
                    {
                        OnDataCaptured(dataElements);
                    }
                    catch (Exception ex)
                    {
                        // Only logged; the changed values were already stored as last values, so
                        // they are not offered again unless they change.
                        Log.Warn(ex, "Failed to capture File Manager data elements.");

                    }
                }
                // Polls once per second, which bounds how late an elapsed interval is noticed.
                Thread.Sleep(TimeSpan.FromSeconds(1));
            }
        }

        #endregion // Public Methods

        #region Private Helpers

        /// <summary>
        /// Maps each INI property name to the single file its File mask resolves to, expanding
        /// macros such as $(ZALLABEXPathFinder.private).
        /// </summary>
        private static Dictionary<string, string> getIniPropertyFilePaths(FileManagerConfiguration componentConfig)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(componentConfig, "componentConfig");
            var retVal = new Dictionary<string, string>();
            foreach (var iniPropertyConfig in componentConfig.IniPropertyConfigurations)
            {
                try
                {
                    var filePaths = PathUtil.GetFilesByPathsWithMask(iniPropertyConfig.File, new CustExpMacroInterpreter());

                    // Zero or several matching files fail this check and the entry is left out of
                    // the map.
                    QUAREVIAUtils.Verify(filePaths.Length == 1, "Only one INI file is supported.");

                    // A second property with the same name makes Add throw; the catch logs it and
                    // keeps the first mapping.
                    retVal.Add(iniPropertyConfig.Name, filePaths[0]);
                }
                catch (Exception ex)
                {
                    Log.Warn(ex, "Failed to get file path for INI property: {0}.", iniPropertyConfig);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns at most one element: the new value when the file changed and the value differs
        /// from the last one reported, or an error element when the check or read fails.
        /// </summary>
        private IEnumerable<DataElement> getModifiedIniValues(
            PCPropertyIniValueConfiguration iniPropertyConfig,
            IDictionary<string, string> iniPropertyFilePaths)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(iniPropertyConfig, "iniPropertyConfig");
            QUAREVIAUtils.VerifyArgumentNotNull(iniPropertyFilePaths, "iniPropertyFilePaths");

            var retVal = new List<DataElement>();

            string iniFilePath;
            // Happens when path resolution failed in Start; a warning is logged on every check and
            // nothing is reported.
            if (!iniPropertyFilePaths.TryGetValue(iniPropertyConfig.Name, out iniFilePath))
            {
                Log.Warn("File path for INI property '{0}' not found.", iniPropertyConfig.Name);
                return retVal;
            }

            try
            {
                // The write time is stored before the read, so if reading fails below, it is not
                // retried until the file's write time changes again.
                if (isFileModified(iniFilePath))
                {
                    var iniFile = new IniFile(iniFilePath);
                    string newValue = iniFile.ReadValue(iniPropertyConfig.Section, iniPropertyConfig.Key);

                    String lastValue;
                    // The first read of a property always reports, since no last value exists yet.
                    if (!_lastIniValues.TryGetValue(iniPropertyConfig.Name, out lastValue) ||
                        newValue != lastValue)
                    {
                        // Stored before the element is built, so the next interval compares
                        // against this value even if capture later fails.
                        _lastIniValues[iniPropertyConfig.Name] = newValue;

                        var dataElementName = PluginConfigurationBase.GetDataElementName(this, iniPropertyConfig.Name);

                        retVal.Add(CreateDataElement(dataElementName, newValue));
                    }
                }
            }
            catch (Exception ex)
            {
                string message = string.Format("Failed to read INI value '{0}'.", iniPropertyConfig);
                Log.Warn(ex, message);
                retVal.Add(CreateErrorDataElement(ex, message));
            }

            return retVal;
        }

        /// <summary>
        /// Compares the file's last write time with the one tracked for the path and updates the
        /// tracked value when it differs, so each change returns true once.
        /// </summary>
        private bool isFileModified(string filePath)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(filePath, "filePath");

            try
            {
                var fileLstWrtTime = File.GetLastWriteTime(filePath);

                DateTime trackedLastWriteTime;
                if (!_iniFilesModificationTimeStamps.TryGetValue(filePath, out trackedLastWriteTime) ||
                    fileLstWrtTime != trackedLastWriteTime)
                {
                    _iniFilesModificationTimeStamps[filePath] = fileLstWrtTime;

                    return true;
                }
            }
            catch (Exception ex)
            {
                // Wrapped so getModifiedIniValues catches it and reports it as an error element
                // naming the file path.
                throw new InvalidOperationException(
                    string.Format("Failed to get tracked INI file last modification timestamp: {0}.", filePath),
                    ex);
            }

            return false;
        }

        /// <summary>
        /// Collects files matching to the specified masks.
        /// </summary>
        /// <param name="configuration">File collecting configuration.</param>
        /// <param name="fileLocationsAndMasks">Path to files and corresponding masks.
        /// Use semicolon as separator. Example: '$(ZALLABEXPathFinder.log)\*.*' -- search all files in 'log' directory of currently running ZALLABEX
        /// </param>
        /// <param name="dataElementName">Custom DataItem name that will be reported to the backend.</param>
        public static IEnumerable<KeyValuePair<string, object>> CollectFilesByMask(
            FileCollectorConfiguration configuration, string fileLocationsAndMasks, string dataElementName)
        {
            // Passes FilterAndZipOptions.None, while the event log path asks for
            // ThrowExceptionOnError; GetDataItems names every returned item with dataElementName.
            return collectFiles(configuration,
                path => path.CollectAndZipFilesByMask(fileLocationsAndMasks, FilterAndZipOptions.None)).GetDataItems(dataElementName);
        }

        /// <summary>
        /// Collects and zips specified files and directories.
        /// </summary>
        /// <param name="configuration">File collecting configuration.</param>
        /// <returns>The result of the collect operation.</returns>
        public static IEnumerable<KeyValuePair<String, Object>> CollectFiles(
            FileCollectorConfiguration configuration,
            ICollection<String> filePaths,
            String dataElementName,
            FilterAndZipOptions options)
        {
            return collectFiles(configuration,
                path => path.CollectAndZipFiles(filePaths, options)).GetDataItems(dataElementName);
        }

        /// <summary>
        /// Uses IncrementalTextFileCollector instead of FileCollector and returns the raw
        /// FileCollectionResult rather than named data items.
        /// </summary>
        public static FileCollectionResult CollectFilesPartially(
            FileCollectorConfiguration configuration,
            IEnumerable<TextFileInfo> filePaths,
            FilterAndZipOptions options)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(configuration, "configuration");

            var fileCollector = new IncrementalTextFileCollector(configuration);
            return fileCollector.CollectAndZipFilesPartially(filePaths, options);
        }

        private static FileCollectionResult collectFiles(FileCollectorConfiguration configuration,
            FileCollectionDelegate fileCollectionDelegate)
        {
            // Checked before a collector is built; each call creates its own FileCollector, so no
            // collector state carries over between calls.
            QUAREVIAUtils.VerifyArgumentNotNull(configuration, "configuration");

            var fileCollector = new FileCollector(configuration);

            return fileCollectionDelegate(fileCollector);
        }

        private IEnumerable<KeyValuePair<string, object>> collectFilesByRequest(DataRequestData requestData)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(requestData, "requestData");
            FileManagerCollectFilesDataRequestConfiguration config = requestData.Configuration as FileManagerCollectFilesDataRequestConfiguration;
            // A configuration of another type becomes null through the as cast and fails this
            // check.
            QUAREVIAUtils.Verify(config != null, "Data request configuration type is wrong: {0}", requestData.Configuration.GetType());

            // Megabytes become bytes, for example 1600 × 1024 × 1024 = 1677721600; files open for
            // writing are collected and directory structure is preserved.
            var collectorConfig = new FileCollectorConfiguration
            {
                MaximumFileSizeLimitBytes = config.MaximumFileSizeBytes,
                OldestCollectedFilesAgeDays = config.OldestCollectedFilesAgeDays,
                Mode = FileCollectionMode.CollectOpenForWritingFiles,
                UnzipGzFilesBeforeZip = config.UnzipGzFilesBeforeZip,
                PreserveDirectoryStructure = true,
            };;


            return CollectFilesByMask(
                collectorConfig,
                config.FileLocationsAndMasks,
                _fileCollectorDataElementName);
        }

        /// <summary>
        /// Backs up each existing named event log into a private temp folder and zips the backups
        /// in one pass, adding a message entry per log that is missing or fails.
        /// </summary>
        private IEnumerable<KeyValuePair<string, object>> collectEventLogByRequest(DataRequestData requestData)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(requestData, "requestData");
            var config = requestData.Configuration as FileManagerCollectEventLogDataRequestConfiguration;
            QUAREVIAUtils.VerifyNotNull(config, "Data request configuration type is wrong: {0}.", requestData.Configuration.GetType());

            var tempDirPath = Path.Combine(Path.GetTempPath(), string.Format(TEMP_DIRECTORY_NAME_FORMAT, Guid.NewGuid()));
            try
            {
                var tempDir = Directory.CreateDirectory(tempDirPath);

                var result = new List<KeyValuePair<String, Object>>();
                var filesToCollect = new List<String>();

                foreach (var item in config.Items)
                {
                    // Per-log try, so one failing log adds an error entry and the loop moves on to
                    // the next.
                    try
                    {
                        if (EventLog.Exists(item.Value))
                        {
                            var backupFilePath = backupEventLog(item.Value, tempDir);
                            // Checks the fresh backup in closed-files-only mode, the same mode
                            // used to zip it below.
                            if (FileCollector.CanCollectFile(backupFilePath, FileCollectionMode.CollectedWriteClosedFilesOnly))
                            {
                                filesToCollect.Add(backupFilePath);
                            }
                            else
                            {
                                var errorMessgae = string.Format("Failed to collect event log: '{0}'.", item.Value);

                                Log.Warn(errorMessgae);

                                result.Add(new KeyValuePair<String, Object>(_eventLogCollectorDataElementName, errorMessgae));
                            }
                        }
                        else
                        {
                            var errorMessgae = string.Format("The specified event log '{0}' doesn't exist.", item.Value);

                            Log.Warn(errorMessgae);

                            result.Add(new KeyValuePair<String, Object>(_eventLogCollectorDataElementName, errorMessgae));
                        }
                    }
                    catch(Exception e)
                    {
                        var errorMessgae = string.Format("Failed to collect event log: {0}.\r\n{1}", item.Value, e);

                        Log.Warn(errorMessgae);

                        result.Add(new KeyValuePair<String, Object>(_eventLogCollectorDataElementName, errorMessgae));
                    }
                }

                // With no usable backup the result holds only error entries, or nothing when Items
                // is empty.
                if (filesToCollect.Count > 0)
                {
                    FileCollectorConfiguration fileCollectorConfiguration = new FileCollectorConfiguration()
                    {
                        Mode = FileCollectionMode.CollectedWriteClosedFilesOnly,
                        PreserveDirectoryStructure = false
                    };

                    try
                    {
                        // Asks for ThrowExceptionOnError; any exception that escapes becomes one
                        // error entry below covering all logs.
                        IEnumerable<KeyValuePair<String, Object>> dataResult = CollectFiles(fileCollectorConfiguration,
                                filesToCollect, _eventLogCollectorDataElementName, FilterAndZipOptions.ThrowExceptionOnError);

                        // AddRange enumerates the returned items here, before the finally block
                        // deletes the temp folder holding the backups.
                        result.AddRange(dataResult);
                    }
                    catch (Exception e)
                    {
                        var errorMessgae = string.Format("Failed to collect event logs.\r\n{0}", e);
                        
                        Log.Warn(errorMessgae);
                        
                        result.Add(new KeyValuePair<String, Object>(_eventLogCollectorDataElementName, errorMessgae));
                    }
                }

                return result;
            }
            finally
            {
                DirectoryUtil.DeleteDirectorySafe(tempDirPath);
            }
        }

        /// <summary>
        /// Writes a backup of the named log into the temp folder and returns its path, with invalid
        /// file name characters stripped from the name.
        /// </summary>
        private static string backupEventLog(String logName, DirectoryInfo tempDirectory)
        {
            var destinationPath = Path.Combine(tempDirectory.FullName, PathUtil.StripInvalidFileNameChars(string.Format(EVENT_LOG_BACKUP_FILE_NAME_FORMAT, logName)));

            // The folder is new per request, so a file exists here only when two log names strip
            // to the same name; the earlier backup is removed.
            DirectoryUtil.DeleteFileSafe(destinationPath);
            EnvironmentUtil.BackupEventLog(logName, destinationPath);
            
            return destinationPath;
        }

        #endregion // Private Helpers
    }
}
