using System;

using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	/// <summary>
	/// How an agent uploads binary data (files) to the customer experience center.
	/// </summary>
	public class AgentFtsConfiguration
	{
		/// <summary>
		/// Initializes the configuration.
		/// </summary>
		/// <param name="uploadMode">Upload mechanism(s) to use.</param>
		/// <param name="bitsUsageThresholdBytes">Size from which a file goes by BITS when both mechanisms are allowed.</param>
		/// <param name="temporaryDirectory">Directory where files wait for their upload.</param>
		/// <param name="filesExpirationPeriod">Age after which a file waiting for upload is dropped.</param>
		public AgentFtsConfiguration(BinaryDataUploadMode uploadMode, long bitsUsageThresholdBytes, string temporaryDirectory, TimeSpan filesExpirationPeriod)
		{
			UploadMode = uploadMode;
			BitsUsageThresholdBytes = bitsUsageThresholdBytes;
			TemporaryDirectory = temporaryDirectory.EnsureArgumentNotNullOrEmpty("temporaryDirectory");
			FilesExpirationPeriod = filesExpirationPeriod;
		}

		/// <summary>
		/// Gets the upload mechanism(s) to use.
		/// </summary>
		public BinaryDataUploadMode UploadMode { get; private set; }

		/// <summary>
		/// Gets the size from which a file goes by BITS when both mechanisms are allowed.
		/// </summary>
		public long BitsUsageThresholdBytes { get; private set; }

		/// <summary>
		/// Gets the directory where files wait for their upload.
		/// </summary>
		public string TemporaryDirectory { get; private set; }

		/// <summary>
		/// Gets the age after which a file waiting for upload is dropped.
		/// </summary>
		public TimeSpan FilesExpirationPeriod { get; private set; }
	}
}
