using System.Collections.Generic;

namespace QUAREVIA.CustomerExperience.Common.Upload
{
	/// <summary>
	/// One upload job scheduled by <see cref="DataUploadManager"/>: the files prepared in the
	/// temporary directory, each with the transfer information the center knows it by.
	/// </summary>
	internal sealed class FileUploadJob
	{
		private readonly List<KeyValuePair<string, BitsTransferInfo>> _files = new List<KeyValuePair<string, BitsTransferInfo>>();

		/// <summary>
		/// Gets the prepared files: their path and transfer information.
		/// </summary>
		public List<KeyValuePair<string, BitsTransferInfo>> Files
		{
			get { return _files; }
		}

		public override string ToString()
		{
			return string.Format("[FileUploadJob Files={0}]", _files.Count);
		}
	}
}
