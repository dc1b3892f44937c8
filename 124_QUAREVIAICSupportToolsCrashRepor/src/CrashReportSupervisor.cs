/*
 * Decides whether crash reporting may run and handles the crash dumps it covers. The constructor
 * fetches the crash dump collector configuration assigned to the account, or the default one, and
 * builds a retriever from it only when that configuration exists. GetCrashReportDialogPermission
 * combines ini, customer and suppress settings into one permission. Detection, collection and both
 * notifications read the configured dump locations; collection adds the dumps to the retriever's
 * processed list, and each notification saves that list.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.CustomerExperience.Plugins.CrashDumpCollector;
using QUAREVIA.CustomerExperience.Plugins.FileManager;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Common;

namespace QUAREVIA.ICSupportTools.CrashReporter
{
    public sealed class CrashReportSupervisor
    {
        /// <summary>
        /// Length of time a checked suppress box hides the dialog; it is added to the current time
        /// when saved.
        /// </summary>
        public static readonly TimeSpan CrashReportDialogSuppressInterval = TimeSpan.FromDays(30);

        private readonly CrashDumpCollectorConfigurationBase _crashDumpCollectorConfig;
        private readonly CrashDumpRetriever _crashDumpRetriever;

        public CrashReportSupervisor()
        {
            // The as cast yields null for any other configuration type, which leaves both fields
            // unset below.
            _crashDumpCollectorConfig = CEEnvironment.CenterActionHandler.GetAssignedOrDefaultAgentComponentConfiguration(
                CEEnvironment.CustomerData.AccountID,
                AgentComponentID.CrashDumpCollector) as CrashDumpCollectorConfigurationBase;

            if (_crashDumpCollectorConfig != null)
            {
                CrashDumpRetrieverConfiguration crashDumpRetrieverConfig = new CrashDumpRetrieverConfiguration
                {
                    MaximumFileSizeLimitBytes = _crashDumpCollectorConfig.MaximumFileSizeBytes,
                    OldestCollectedFilesAgeDays = _crashDumpCollectorConfig.OldestCollectedFilesAgeDays,
                    Mode = FileCollectionMode.CollectOpenForWritingFiles,
                    ProcessedCrashDumpsListFilePath = _crashDumpCollectorConfig.ProcessedCrashDumpsListFilePath,
                };

                // Size and age limits and the processed list path all come from the collector
                // configuration.
                _crashDumpRetriever = new CrashDumpRetriever(crashDumpRetrieverConfig, false);
            }
        }

        public CrashReportDialogPermission GetCrashReportDialogPermission()
        {
            return new CrashReportDialogPermission
            {
                UserDeclinedCeParticipation = ICUtil.GetUserPermissionToRunCeAgent() == false,
                EnabledInQuareviaIni = ICUtil.GetQuareviaIniBoolValue(
                                    "CustomerExperience",
                                    "ShowCrashReportDialogWhenCeParticipationDeclined",
                                    true, IniFileOptions.LicanceSignatureRequired, false),
                SuppressedInDialog = DateTime.Now < ICUtil.GetSuppressCrashReportDialogUntilDate(),
                HasCeEnablement = CEEnvironment.CustomerData.HasCeEnablement,
                EnabledInCustomerProfile = CEEnvironment.CustomerData.CrashReportDialogAllowed,
                CrashDumpCollectorAssigned = _crashDumpCollectorConfig != null
            };
        }

        public ICollection<string> DetectCrashDumps()
        {
            // Fails when the constructor found no collector configuration; the methods below use
            // the retriever and configuration without this check.
            QUAREVIAUtils.VerifyNotNull(_crashDumpRetriever, "Crash dump retriever is not initialized.");

            return _crashDumpRetriever.GetMatchingFilesPaths(
                _crashDumpCollectorConfig.CrashReportDialogItem.CrashDumpLocationsAndMasks);
        }

        public IEnumerable<DataElement> CollectCrashDumps()
        {
            // Zips the matching dumps together with the additional files. Each zip is deleted
            // when the context is deinitialized. The dumps join the processed list, which
            // NotifyCrashReportSuccess saves once they are sent.
            FileCollectionResult fileCollectionResult = _crashDumpRetriever.CollectAndZipFilesByMask(
                _crashDumpCollectorConfig.CrashReportDialogItem.CrashDumpLocationsAndMasks,
                _crashDumpCollectorConfig.CrashReportDialogItem.AdditionalFileLocationsAndMasks,
                FilterAndZipOptions.AddFileNamesToProcessedHistory);

            List<DataElement> crashDumps = new List<DataElement>();
            // One name shared by every element built below.
            string dataElementName = PluginConfigurationBase.GetDataElementName(_crashDumpCollectorConfig, _crashDumpCollectorConfig.CrashReportDialogItem.Name);
            foreach (string resultFile in fileCollectionResult.ResultFiles)
            {
                CrashReporterContext.RegisterTemporaryFile(resultFile);

                DataElement dataElement = BaseComponent.CreateDataElement(
                    DataElementSourceKind.AgentPluginCaptureElement,
                    _crashDumpCollectorConfig.ID,
                    dataElementName,
                    new FileReference(resultFile));

                crashDumps.Add(dataElement);
            }

            // Information about skipped files travels as one extra element holding that text; for
            // example, two zips plus skipped info give three elements.
            if (!string.IsNullOrEmpty(fileCollectionResult.SkippedFilesInfo))
            {
                DataElement dataElement = BaseComponent.CreateDataElement(
                    DataElementSourceKind.AgentPluginCaptureElement,
                    _crashDumpCollectorConfig.ID,
                    dataElementName,
                    fileCollectionResult.SkippedFilesInfo);

                crashDumps.Add(dataElement);
            }

            return crashDumps;
        }

        public void NotifyCrashReportDeclined()
        {
            // Every dump currently matching the locations is marked as collected and the list is
            // saved, so a declined report records them as handled.
            var litsFiles = _crashDumpRetriever.GetMatchingFilesPaths(
                _crashDumpCollectorConfig.CrashReportDialogItem.CrashDumpLocationsAndMasks);

            _crashDumpRetriever.MarkFilesAsCollected(litsFiles);
            _crashDumpRetriever.SaveProcessedCrashDumpList();
        }

        public void NotifyCrashReportSuccess()
        {
            // After a successful upload the processed list, with the dumps just sent, is saved.
            _crashDumpRetriever.SaveProcessedCrashDumpList();
        }
    }
}
