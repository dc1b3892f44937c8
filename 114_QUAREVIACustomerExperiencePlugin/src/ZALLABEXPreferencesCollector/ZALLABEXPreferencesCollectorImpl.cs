/*
 * Collects ZALLABEX preference data either when the main executable shuts down or on a data
 * request. NotifyAboutProcessShutdown queues a shutdown of the executable named on the agent's
 * command line. Stop drains that queue, collecting for each entry when
 * CollectDataOnZALLABEXShutdown is set and reporting either the data or the error. collectData
 * runs one collection at a time and chooses between DataManager's changed-data snapshot and full
 * collection of files by mask.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.CustomerExperience.Plugins.FileManager;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Shell;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.Framework.Core.Utility.Xml;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.CustomerExperience.Plugins.ZALLABEXPreferencesCollector
{
    [ComponentDescription(5, "ZALLABEX Preferences Collector", PacConfigurationType = typeof(ZALLABEXPreferencesCollectorPluginConfiguration), CommonConfigurationType = typeof(ZALLABEXPreferencesCollectorCommonConfiguration))]
    public class ZALLABEXPreferencesCollectorImpl : BaseAgentPlugin, IProcessShutdownEventListener
    {
        internal const string PreferencesCollectionDataRequestName = "Preferences Collection";
        /// <summary>
        /// Shutdowns of the main executable waiting to be processed by Stop; access is guarded by
        /// locking the queue itself.
        /// </summary>
        private readonly Queue<ProcessInfo> _detectedShutdowns = new Queue<ProcessInfo>();
        /// <summary>
        /// Serializes collectData so that collections through this plugin don't overlap, since each
        /// one rotates the same Last and Prev folders.
        /// </summary>
        private readonly object _collectDataSyncObject = new object();

        public override void Stop()
        {
            // Peeks instead of dequeuing, so the entry leaves the queue only after its collection
            // has finished, successfully or not; with CollectDataOnZALLABEXShutdown off, entries
            // are simply discarded.
            while (_detectedShutdowns.Count > 0)
            {
                ProcessInfo shutdownProcessInfo;
                lock (_detectedShutdowns)
                {
                    shutdownProcessInfo = _detectedShutdowns.Peek();
                }
                var config = Configuration as ZALLABEXPreferencesCollectorPluginConfiguration;
                QUAREVIAUtils.Verify(config != null, "Agent component configuration is null or of incorrect type.");
                if (config.CollectDataOnZALLABEXShutdown)
                {
                    try
                    {
                        var data = collectData(config, shutdownProcessInfo);
                        List<DataElement> dataElements = new List<DataElement>();
                        foreach (KeyValuePair<string, object> element in data)
                        {
                            dataElements.Add(CreateDataElement(element.Key, element.Value));
                        }
                        OnDataCaptured(dataElements);
                    }
                    catch (Exception exc)
                    {
                        string errorMessage = string.Format("Failed to collect data. Executable file full path: '{0}'.", shutdownProcessInfo.ExecutableFileFullPath);
                        Log.Warn(exc, errorMessage);
                        // A failure is logged and reported, and the loop moves on to the next
                        // shutdown.
                        base.OnErrorCaptured(exc, errorMessage);
                    }
                }
                lock (_detectedShutdowns)
                {
                    _detectedShutdowns.Dequeue();
                }
            }
            base.Stop();
        }

        /// <summary>
        /// The request path needs a ZALLABEXPreferencesCollectorDataRequestConfiguration, an
        /// executable path on the command line, and that executable running.
        /// </summary>
        private IEnumerable<KeyValuePair<string, object>> collectDataByRequest(DataRequestData requestData)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(requestData, "requestData");
            QUAREVIAUtils.Verify(requestData.Configuration is ZALLABEXPreferencesCollectorDataRequestConfiguration, "Data request configuration type is wrong: {0}", requestData.Configuration.GetType());
            ProcessInfo processInfo = getMainExeProcessInfo();
            QUAREVIAUtils.Verify(processInfo != null, "Agent not initialized with /cqgexepath command line parameter.");
            QUAREVIAUtils.Verify(ProcessUtil.IsExeRunning(processInfo.ExecutableFileFullPath), "'{0}' is not running", processInfo.Name);
            return collectData((ZALLABEXPreferencesCollectorConfigurationBase)requestData.Configuration, processInfo);
        }

        /// <summary>
        /// In both modes, the folder of the executable in shutdownProcessInfo locates the ZALLABEX
        /// installation.
        /// </summary>
        private IEnumerable<KeyValuePair<string, object>> collectData(ZALLABEXPreferencesCollectorConfigurationBase config, ProcessInfo shutdownProcessInfo)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(config, "config");

            lock (_collectDataSyncObject)
            {
                Log.Info("Collecting data for process '{0}'.", shutdownProcessInfo);

                switch (config.DataCollectionMode)
                {
                    case ZALLABEXPreferencesCollectorDataCollectionMode.CollectModifiedFilesOnly:
                        // Compares against the previous snapshot, so only changed ini entries and
                        // changed binary files come back.
                        var zallabexPrivatePreferencesFilesManager = new DataManager(Path.GetDirectoryName(shutdownProcessInfo.ExecutableFileFullPath), config, this);
                        return zallabexPrivatePreferencesFilesManager.GetData();
                    case ZALLABEXPreferencesCollectorDataCollectionMode.CollectAllFiles:
                        ZallabexPathFinder.Initialize(Path.GetDirectoryName(shutdownProcessInfo.ExecutableFileFullPath));
                        // The size limit is MaximumBinaryFileSize times BinaryFileSizeUnitBytes,
                        // cast to long: 5 and 1048576 give 5242880 bytes.
                        var fileCollectorConfig = new FileCollectorConfiguration
                        {
                            MaximumFileSizeLimitBytes = (long)(config.MaximumBinaryFileSize * config.BinaryFileSizeUnitBytes),
                            OldestCollectedFilesAgeDays = config.OldestCollectedFilesAgeDays,
                            Mode = FileCollectionMode.CollectOpenForWritingFiles,
                            UnzipGzFilesBeforeZip = config.UnzipGzFilesBeforeZip,
                            PreserveDirectoryStructure = true
                        };
                        return FileManagerImpl.CollectFilesByMask(fileCollectorConfig, config.FileLocationsAndMasks, PluginConfigurationBase.GetDataElementName(this, "Binary Data"));
                }

                // Reached only for a mode with no case above.
                QUAREVIAUtils.Verify(false, "Unknown ZALLABEX preferences collector operation mode: {0}", config.DataCollectionMode);
                return null;
            }
        }

        /// <summary>
        /// Returns null when the command line has no executable path argument; the process name is
        /// the file name of that path.
        /// </summary>
        private static ProcessInfo getMainExeProcessInfo()
        {
            string executableFileFullPath = null;
            if (!EnvironmentUtil.TryGetCommandLineArgumentValue(CommandLineArguments.QuareviaExePath, ref executableFileFullPath, "="))
            {
                return null;
            }

            return new ProcessInfo(Path.GetFileName(executableFileFullPath), executableFileFullPath);
        }

        /// <summary>
        /// Ignores the call when the list is null or no executable path was given, and queues at
        /// most one matching process per notification.
        /// </summary>
        void IProcessShutdownEventListener.NotifyAboutProcessShutdown(IEnumerable<ProcessInfo> shutdownProcesses)
        {
            ProcessInfo mainExeProcessInfo = getMainExeProcessInfo();
            if (shutdownProcesses == null || mainExeProcessInfo == null)
                return;
            foreach (ProcessInfo shutdownProcess in shutdownProcesses)
            {
                if (mainExeProcessInfo.Equals(shutdownProcess))
                {
                    lock (_detectedShutdowns)
                    {
                        _detectedShutdowns.Enqueue(shutdownProcess);
                    }
                    break;
                }
            }
        }
    }
}
