using System;

namespace QUAREVIA.CustomerExperience.Common.Upload
{
	/// <summary>
	/// State of a file being uploaded to the customer experience center's file store in chunks.
	/// </summary>
	[Serializable]
	public class FileUploadState
	{
		/// <summary>
		/// Initializes the state.
		/// </summary>
		public FileUploadState(FileUploadStatus status, long uploadedBytes)
		{
			Status = status;
			UploadedBytes = uploadedBytes;
		}

		/// <summary>
		/// Gets the file's upload status.
		/// </summary>
		public FileUploadStatus Status { get; private set; }

		/// <summary>
		/// Gets how many bytes of the file the store holds, i.e. where the next chunk starts.
		/// </summary>
		public long UploadedBytes { get; private set; }

		public override string ToString()
		{
			return string.Format("[Status={0}, UploadedBytes={1}]", Status, UploadedBytes);
		}
	}
}
