/*
 * Collects recent enablement statistics log files, zips them, schedules them for upload and sends
 * them to the CE Center, blocking until every transmission completes. Report initializes the CE
 * environment and the agent context first, because the helper methods read CEEnvironment for the
 * account ID, upload configuration and action handler. The collected source files are deleted only
 * after both storage and transmission return without an exception.
 */
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.CustomerExperience.Common.Upload;
using QUAREVIA.CustomerExperience.Plugins.FileManager;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QUAREVIA.ICSupportTools.FileManager
{
    // Enablement/Usage Reporting related business logic goes this class.
    public class EnablementUsageReporter
    {
        // Attempts to collect, upload and transfer the most up-to-date
        // eanblement statistics files.
        public static void Report()
        {
            CEEnvironment.Initialize(FileManagerContext.SerialNumber, FileManagerContext.TempPath);
            AgentContext.Initialize(
                FileManagerContext.ZallabexLogPath,
                FileManagerContext.TempPath,
                ICUtil.GetZallabexCustomerExperienceArtifactPath(),
                "full");

            FileCollectionResult fileCollectionResult = collectEnablementUsageReportBinaryData();
            // With no matching files nothing is stored or sent.
            if (!fileCollectionResult.ResultFiles.Any())
            {
                return;
            }

            DataUploadSchedulingResult schedulingResult = scheduleUpload(createDataElements(fileCollectionResult.ResultFiles));

            var container = new DataTransportContainer(
                                CEEnvironment.CustomerData.AccountID,
                                schedulingResult.DataElements.ToList());
            try
            {
                // A storage failure is wrapped in SendDataToCeCenterException, which ends the
                // method before transmission and before the source files are deleted.
                CEEnvironment.CenterActionHandler.StoreData(container);
            }
            catch (Exception e)
            {
                throw new SendDataToCeCenterException("Failed to send data to CE Center.", e);
            }

            // Sent from a pool thread: the transmitter raises its completion through the calling
            // thread's context, which would wait on it here.
            Task.Run(() => transmitBinaryData(schedulingResult.SchedulingInfo.ToList())).GetAwaiter().GetResult();

            DirectoryUtil.DeleteFilesSafe(fileCollectionResult.SourceFiles.Select(f => f.FullName));
        }

        private static FileCollectionResult collectEnablementUsageReportBinaryData()
        {
            // Collection settings: a 1 MB size limit, files no older than 14 days, only files
            // closed for writing, and no folder structure kept in the zip.
            var collectorConfiguration = new FileCollectorConfiguration
            {
                MaximumFileSizeLimitBytes = 1024 * 1024, // 1MB.
                OldestCollectedFilesAgeDays = 14,
                Mode = FileCollectionMode.CollectedWriteClosedFilesOnly,
                PreserveDirectoryStructure = false
            };

            var collector = new FileCollector(collectorConfiguration);

            // The mask is appended straight to the log path, so that path must end with a
            // separator.
            return collector.CollectAndZipFilesByMask(FileManagerContext.ZallabexLogPath + "enabstatistic_*.enblog", FilterAndZipOptions.None);
        }

        private static IEnumerable<DataElement> createDataElements(IEnumerable<string> collectedFiles)
        {
            // Each collected file becomes one data element that references the file instead of
            // holding its bytes; ToList makes the sequence enumerate once.
            return collectedFiles.Select(
                                collectedFile =>
                                    BaseComponent.CreateDataElement(
                                        DataElementSourceKind.ExternalComponent,
                                        7,
                                        "[Binary Data]",
                                        new FileReference(collectedFile))).ToList();
        }

        private static DataUploadSchedulingResult scheduleUpload(IEnumerable<DataElement> binaryData)
        {
            using (var dataUploadManager = new DataUploadManager(CEEnvironment.FtsConfiguration))
            {
                // Scheduled files are moved, not copied, into the upload area.
                return dataUploadManager.ScheduleUpload(binaryData, FileActionOnFtsUpload.Move, true);
            }
        }

        /// <summary>
        /// Sends items one at a time. Each item gets its own event, set by the completion handler
        /// and waited on with no timeout, and the handler is removed before the next item so
        /// handlers don't pile up on the transmitter.
        /// </summary>
        private static void transmitBinaryData(List<object> data)
        {
            // Returns before any transmitter is created when nothing was scheduled.
            if (!data.Any())
            {
                return;
            }

            // The transmitter is limited to 64 kilobytes per second and is disposed after the last
            // item.
            using (
                BaseFileTransmitter fileTransmitter = DataUploadManager.CreateFileTransmitter(
                    CEEnvironment.CustomerData.AccountID,
                    CEEnvironment.FtsConfiguration.UploadMode,
                    CEEnvironment.CenterActionHandler,
                    Framework.Domain.Data.DataTransferRate.FromKilobytesPerSecond(64)))
            {
                foreach (var dataItem in data)
                {
                    var transferCompleted = new AutoResetEvent(false);
                    RunWorkerCompletedEventHandler handler = (sender, e) => { transferCompleted.Set(); };
                    fileTransmitter.TransmissionCompleted += handler;
                    fileTransmitter.TransmitAsync(dataItem);
                    transferCompleted.WaitOne();
                    fileTransmitter.TransmissionCompleted -= handler;
                }
            }
        }
    }
}
