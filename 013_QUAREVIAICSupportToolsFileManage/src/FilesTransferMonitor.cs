/*
 * Runs a file transmitter's asynchronous send as a blocking long operation. It subscribes to the
 * transmitter's progress and completion events, starts the send, then polls a wait handle every
 * second until the completion handler sets it. While a stop is requested it asks the transmitter
 * to cancel. After unsubscribing it turns an error result into SendDataToCeCenterException and a
 * cancelled result into cancelled background work.
 */
using System;
using System.ComponentModel;
using System.Threading;
using QUAREVIA.CustomerExperience.Common.Upload;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.FileManager
{
    // The FilesTransferMonitor class starts an asynchronous file transmission,
    // blocking until it completes.
    public sealed class FilesTransferMonitor : LongOperation
    {
        public FilesTransferMonitor(BackgroundWorker worker) : base(worker)
        {
        }

        protected override void ExecuteInternal(
            object parameters,
            DoWorkEventArgs doWorkEventArgs)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(parameters, nameof(parameters));
            var filesTransferParameters = (FilesTransferParameters)parameters;

            filesTransferParameters.FileTransmitter.TransmissionProgressChanged += new ProgressChangedEventHandler(fileTransmitterTransmissionProgressChanged);
            filesTransferParameters.FileTransmitter.TransmissionCompleted += new RunWorkerCompletedEventHandler(fileTransmitterTransmissionCompleted);
            filesTransferParameters.FileTransmitter.TransmitAsync(filesTransferParameters.SchedulingInfo);

            // Waiting in one-second slices lets the loop see stop requests; the cancel call
            // repeats every second until the transmitter reports completion.
            while (!_transferCompleted.WaitOne(TimeSpan.FromSeconds(1)))
            {
                // Process cancellation request.
                if (IsStopRequested)
                {
                    filesTransferParameters.FileTransmitter.CancelTransmissionAsync();
                }
            }

            // Removing new delegate instances works because delegates for the same method and
            // target compare equal.
            filesTransferParameters.FileTransmitter.TransmissionProgressChanged -= new ProgressChangedEventHandler(fileTransmitterTransmissionProgressChanged);
            filesTransferParameters.FileTransmitter.TransmissionCompleted -= new RunWorkerCompletedEventHandler(fileTransmitterTransmissionCompleted);

            if (_transferResult.Error != null)
            {
                throw new SendDataToCeCenterException("Transfer failed.", _transferResult.Error);
            }

            if (_transferResult.Cancelled)
            {
                doWorkEventArgs.Cancel = true;
            }
        }

        private void fileTransmitterTransmissionProgressChanged(
            object sender,
            ProgressChangedEventArgs e)
        {
            OnProgress(e.ProgressPercentage);
        }

        private void fileTransmitterTransmissionCompleted(
            object sender,
            RunWorkerCompletedEventArgs e)
        {
            // The result is stored before the handle is set, so the waiting thread reads it only
            // after it has been written.
            _transferResult = e;
            _transferCompleted.Set();
        }

        private readonly EventWaitHandle _transferCompleted = new AutoResetEvent(
            false);
        /// <summary>
        /// Written by the completion handler and read by ExecuteInternal after the wait returns.
        /// </summary>
        private RunWorkerCompletedEventArgs _transferResult;
    }

    // The FilesTransferParameters class contains the parameters required by
    // the FilesTransferMonitor's ExecuteInternal method.
    public sealed class FilesTransferParameters
    {
        public BaseFileTransmitter FileTransmitter { get; private set; }

        public object SchedulingInfo { get; private set; }

        public FilesTransferParameters(
            BaseFileTransmitter fileTransmitter,
            object schedulingInfo)
        {
            // Both the transmitter and the scheduling object must be non-null.
            FileTransmitter = QUAREVIAUtils.EnsureArgumentNotNull(
                fileTransmitter,
                nameof(fileTransmitter));
            SchedulingInfo = QUAREVIAUtils.EnsureArgumentNotNull(schedulingInfo, nameof(schedulingInfo));
        }
    }
}
