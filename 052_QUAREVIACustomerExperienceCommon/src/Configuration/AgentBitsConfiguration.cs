using System;

using QUAREVIA.CustomerExperience.Common.Metadata;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	/// <summary>
	/// Upload configuration of an agent that uploads binary data by BITS only, with the upload
	/// location and the account to upload as.
	/// </summary>
	public class AgentBitsConfiguration : AgentFtsConfiguration
	{
		/// <summary>
		/// Initializes the configuration.
		/// </summary>
		public AgentBitsConfiguration(long bitsUsageThresholdBytes, string temporaryDirectory, string uploadUrl,
			string uploadUserLogin, string uploadUserPassword, TimeSpan filesExpirationPeriod)
			: base(BinaryDataUploadMode.BITS, bitsUsageThresholdBytes, temporaryDirectory, filesExpirationPeriod)
		{
			UploadUrl = uploadUrl;
			UploadUserLogin = uploadUserLogin;
			UploadUserPassword = uploadUserPassword;
		}

		/// <summary>
		/// Gets the URL of the BITS virtual directory files are uploaded to.
		/// </summary>
		public string UploadUrl { get; private set; }

		/// <summary>
		/// Gets the login files are uploaded with.
		/// </summary>
		public string UploadUserLogin { get; private set; }

		/// <summary>
		/// Gets the password of <see cref="UploadUserLogin"/>.
		/// </summary>
		public string UploadUserPassword { get; private set; }
	}
}
