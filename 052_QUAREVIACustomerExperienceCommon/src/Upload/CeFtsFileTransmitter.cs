/*
 * Uploads each file of a FileUploadJob to the center in 64 KB chunks, on the worker thread of
 * BaseFileTransmitter. For each file it asks the center how many bytes it already holds, skips
 * them, and sends the rest until the center reports the file complete or the file ends. Progress
 * is the share of bytes across all files of the job. After each chunk the throttle sleeps to keep
 * the average speed under the maximum, and a pending cancellation stops before the next read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.CustomerExperience.Common.Upload
{
	/// <summary>
	/// Uploads the files of a job through the center's file transfer service in chunks, going on
	/// from what the center already has of a file and keeping under the maximum speed.
	/// </summary>
	internal sealed class CeFtsFileTransmitter : BaseFileTransmitter
	{
		private const int ChunkSize = 64 * 1024;

		private readonly int _accountId;
		private readonly ICenterActionHandler _centerActionHandler;
		private readonly DataTransferRate _maximumSpeed;

		public CeFtsFileTransmitter(int accountId, ICenterActionHandler centerActionHandler, DataTransferRate maximumSpeed)
		{
			_accountId = accountId;
			_centerActionHandler = centerActionHandler;
			_maximumSpeed = maximumSpeed;
		}

		protected override void Transmit(object schedulingInfo, Action<int> reportProgress, Func<bool> isCancellationPending)
		{
			var job = schedulingInfo as FileUploadJob;
			QUAREVIAUtils.Verify(job != null, "Unknown upload job: {0}.", schedulingInfo);

			long total = job.Files.Sum(file => file.Value.BytesTotal);
			long sent = 0;
			var stopwatch = Stopwatch.StartNew();
			foreach (KeyValuePair<string, BitsTransferInfo> file in job.Files)
			{
				string fileName = file.Value.FileName;
				FileUploadState state = _centerActionHandler.GetFileUploadState(_accountId, fileName);
				// A file the center has never seen starts at byte 0; otherwise the upload goes on
				// where the stored part ends.
				long offset = state.Status == FileUploadStatus.NotFound ? 0 : state.UploadedBytes;
				using (var stream = new FileStream(file.Key, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					stream.Position = offset;
					sent += offset;
					var buffer = new byte[ChunkSize];
					while (state.Status != FileUploadStatus.Complete)
					{
						if (isCancellationPending())
						{
							return;
						}

						int read = stream.Read(buffer, 0, buffer.Length);
						if (read == 0)
						{
							break;
						}

						// A fresh array of exactly the bytes read, so a short last chunk carries
						// no old bytes from the buffer.
						byte[] chunk = new byte[read];
						Array.Copy(buffer, chunk, read);
						state = _centerActionHandler.UploadFileChunk(_accountId, fileName, chunk);
						sent += read;
						// An empty job reports 100 rather than dividing by zero; for example, 64
						// KB sent of 256 KB gives 25.
						reportProgress(total == 0 ? 100 : (int)(sent * 100 / total));
						throttle(sent, stopwatch);
					}
				}

				Log.Info("[CeFtsFileTransmitter] {0} uploaded: {1}.", file.Key, state);
			}
		}

		/// <summary>
		/// Waits while more has been sent than the maximum speed allows for the time passed.
		/// </summary>
		private void throttle(long sent, Stopwatch stopwatch)
		{
			double bytesPerSecond = _maximumSpeed.TotalBytesPerSecond;
			if (bytesPerSecond <= 0)
			{
				return;
			}

			// Seconds the sent bytes should have taken, less the seconds passed; for example,
			// 3,000,000 bytes at 1,000,000 per second after 2 s gives a 1 s sleep.
			double due = sent / bytesPerSecond - stopwatch.Elapsed.TotalSeconds;
			if (due > 0)
			{
				Thread.Sleep(TimeSpan.FromSeconds(due));
			}
		}
	}
}
