using System;
using System.Collections.Generic;
using System.IO;

using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.CustomerExperience.Common.Upload
{
	/// <summary>
	/// Prepares the files that data elements refer to for upload to the center: each file is
	/// copied or moved into the temporary directory of the FTS configuration under the name of its
	/// transfer, and the element's file reference gets that transfer's information. The upload
	/// itself is done by a transmitter from <see cref="CreateFileTransmitter"/>.
	/// </summary>
	public class DataUploadManager : IDisposable
	{
		private readonly AgentFtsConfiguration _configuration;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataUploadManager"/> class.
		/// </summary>
		/// <param name="configuration">The FTS configuration: upload mode and temporary directory.</param>
		public DataUploadManager(AgentFtsConfiguration configuration)
		{
			_configuration = QUAREVIAUtils.EnsureArgumentNotNull(configuration, "configuration");
		}

		/// <summary>
		/// Schedules the upload of the files the elements refer to, in one job. Elements without a
		/// file reference are passed on unchanged.
		/// </summary>
		/// <param name="dataElements">The data elements.</param>
		/// <param name="fileAction">Whether a file is copied or moved into the temporary directory.</param>
		/// <param name="computeHash">Whether the MD5 hash of each file is put in its transfer information.</param>
		public DataUploadSchedulingResult ScheduleUpload(IEnumerable<DataElement> dataElements, FileActionOnFtsUpload fileAction, bool computeHash)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(dataElements, "dataElements");

			var elements = new List<DataElement>();
			var job = new FileUploadJob();
			foreach (DataElement element in dataElements)
			{
				var fileReference = element.Value as FileReference;
				if (fileReference == null)
				{
					elements.Add(element);
					continue;
				}

				var transferInfo = new BitsTransferInfo(_configuration.UploadMode);
				Directory.CreateDirectory(_configuration.TemporaryDirectory);
				string uploadPath = Path.Combine(_configuration.TemporaryDirectory, transferInfo.FileName);
				if (fileAction == FileActionOnFtsUpload.Move)
				{
					File.Move(fileReference.FilePath, uploadPath);
				}
				else
				{
					File.Copy(fileReference.FilePath, uploadPath, true);
				}

				transferInfo.BytesTotal = new FileInfo(uploadPath).Length;
				if (computeHash)
				{
					transferInfo.Hash = Util.TryComputeMd5Hash(uploadPath);
				}

				var scheduledReference = new FileReference(uploadPath) { BitsTransferInfo = transferInfo };
				elements.Add(new DataElement(element.Name, scheduledReference, element.Source, element.Timestamp, element.Attributes));
				job.Files.Add(new KeyValuePair<string, BitsTransferInfo>(uploadPath, transferInfo));
				Log.Debug("[DataUploadManager] {0} scheduled for upload as {1}.", fileReference.FilePath, transferInfo);
			}

			var schedulingInfo = new List<object>();
			if (job.Files.Count > 0)
			{
				schedulingInfo.Add(job);
			}

			return new DataUploadSchedulingResult(elements, schedulingInfo);
		}

		/// <summary>
		/// Creates the transmitter for the upload mode. Files go to the center through its file
		/// transfer service; BITS is a Windows service that this transmitter does not use.
		/// </summary>
		/// <param name="accountId">The account the files are uploaded for.</param>
		/// <param name="uploadMode">The upload mode of the configuration set.</param>
		/// <param name="centerActionHandler">The center.</param>
		/// <param name="maximumSpeed">The highest upload speed.</param>
		public static BaseFileTransmitter CreateFileTransmitter(int accountId, BinaryDataUploadMode uploadMode,
			ICenterActionHandler centerActionHandler, DataTransferRate maximumSpeed)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(centerActionHandler, "centerActionHandler");
			QUAREVIAUtils.Verify(uploadMode != BinaryDataUploadMode.BITS, "Upload mode {0} is not supported by the file transfer service transmitter.", uploadMode);
			return new CeFtsFileTransmitter(accountId, centerActionHandler, maximumSpeed);
		}

		/// <summary>
		/// Nothing is held open between calls.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
