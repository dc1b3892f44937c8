using System;
using System.ComponentModel;

namespace QUAREVIA.CustomerExperience.Common.Upload
{
	/// <summary>
	/// Carries out an upload job from <see cref="DataUploadManager.ScheduleUpload"/> on a worker
	/// thread, reporting progress in percent and completion (with the error or the cancellation).
	/// </summary>
	public abstract class BaseFileTransmitter : IDisposable
	{
		private readonly BackgroundWorker _worker;

		protected BaseFileTransmitter()
		{
			_worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
			_worker.DoWork += (sender, e) =>
			{
				Transmit(e.Argument, _worker.ReportProgress, () => _worker.CancellationPending);
				e.Cancel = _worker.CancellationPending;
			};
			_worker.ProgressChanged += (sender, e) =>
			{
				var handler = TransmissionProgressChanged;
				if (handler != null)
				{
					handler(this, e);
				}
			};
			_worker.RunWorkerCompleted += (sender, e) =>
			{
				var handler = TransmissionCompleted;
				if (handler != null)
				{
					handler(this, e);
				}
			};
		}

		/// <summary>
		/// Raised as the upload goes on, with the percentage done.
		/// </summary>
		public event ProgressChangedEventHandler TransmissionProgressChanged;

		/// <summary>
		/// Raised when the upload has ended, failed or been cancelled.
		/// </summary>
		public event RunWorkerCompletedEventHandler TransmissionCompleted;

		/// <summary>
		/// Starts the upload of a job.
		/// </summary>
		/// <param name="schedulingInfo">A job of <see cref="DataUploadSchedulingResult.SchedulingInfo"/>.</param>
		public void TransmitAsync(object schedulingInfo)
		{
			_worker.RunWorkerAsync(schedulingInfo);
		}

		/// <summary>
		/// Asks the running upload to stop at its next chunk.
		/// </summary>
		public void CancelTransmissionAsync()
		{
			_worker.CancelAsync();
		}

		/// <summary>
		/// Uploads a job, reporting the percentage done and stopping when asked.
		/// </summary>
		protected abstract void Transmit(object schedulingInfo, Action<int> reportProgress, Func<bool> isCancellationPending);

		public void Dispose()
		{
			_worker.Dispose();
		}
	}
}
