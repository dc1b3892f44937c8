/*
 * Runs the crash report upload on a background worker. ExecuteInternal asks the supervisor to
 * collect and zip the dumps, schedules them with the upload manager and stores the resulting batch
 * through the action handler. It then sends each scheduled part through one shared transmitter.
 * Before each part it raises StepStarted with 1-based numbering, and the files transfer monitor,
 * built on the same worker, does the transfer. Pausing the operation pauses that monitor too.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.Upload;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.ICSupportTools.FileManager;

namespace QUAREVIA.ICSupportTools.CrashReporter
{
    internal sealed class CrashReportOperation : LongOperation
    {
        /// <summary>
        /// Caps transmission at 64 kilobytes per second.
        /// </summary>
        private static readonly DataTransferRate _maximumDataUploadSpeed = DataTransferRate.FromKilobytesPerSecond(64);

        private readonly FilesTransferMonitor _filesTransferMonitor;

        public CrashReportOperation(BackgroundWorker worker)
          : base(worker)
        {
            _filesTransferMonitor = new FilesTransferMonitor(worker);
        }

        public event EventHandler<StepStartedEventArgs> StepStarted;

        protected override void ExecuteInternal(object parameters, DoWorkEventArgs doWorkEventArgs)
        {
            IEnumerable<DataElement> crashDumps = CrashReporterContext.Supervisor.CollectCrashDumps();

            DataUploadSchedulingResult schedulingResult;
            using (DataUploadManager uploadManager = new DataUploadManager(CEEnvironment.FtsConfiguration))
                schedulingResult = uploadManager.ScheduleUpload(crashDumps, default(FileActionOnFtsUpload), true);

            DataTransportContainer dataBatch = new DataTransportContainer(
                CEEnvironment.CustomerData.AccountID,
                schedulingResult.DataElements);

            // Always store data in case upload can't complete.
            CEEnvironment.CenterActionHandler.StoreData(dataBatch);

            // Copied to a list so the count is known for the step numbers.
            List<object> schedulingInfo = new List<object>(schedulingResult.SchedulingInfo);
            // With nothing scheduled, no transmitter is created and StepStarted never fires.
            if (schedulingInfo.Count > 0)
            {
                using (var transmitter = DataUploadManager.CreateFileTransmitter(
                                    CEEnvironment.CustomerData.AccountID,
                                    CEEnvironment.FtsConfiguration.UploadMode,
                                    CEEnvironment.CenterActionHandler,
                                    _maximumDataUploadSpeed))
                {
                    for (int i = 0; i < schedulingInfo.Count; i++)
                    {
                        FilesTransferParameters transferParameters = new FilesTransferParameters(transmitter, schedulingInfo[i]);

                        // Example: three scheduled parts give steps 1 of 3, 2 of 3 and 3 of 3.
                        onStepStarted(new StepStartedEventArgs(i + 1, schedulingInfo.Count));
                        _filesTransferMonitor.Execute(transferParameters, doWorkEventArgs);
                    }
                }
            }
        }

        public override bool IsPaused
        {
            set
            {
                base.IsPaused = value;
                // Forwarded so a pause also holds the transfer in progress.
                _filesTransferMonitor.IsPaused = value;
            }
        }

        private void onStepStarted(StepStartedEventArgs e)
        {
            EventsHelper.InvokeEventHandler(StepStarted, this, e);
        }

    }
}
