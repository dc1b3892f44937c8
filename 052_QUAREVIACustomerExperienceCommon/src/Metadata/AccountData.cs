using System;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
	/// <summary>
	/// An account the customer experience center knows a client by, with the center's settings
	/// for it.
	/// </summary>
	[Serializable]
	public class AccountData
	{
		/// <summary>
		/// Gets or sets the account's ID in the center.
		/// </summary>
		public int AccountID { get; set; }

		/// <summary>
		/// Gets or sets whether the account is enabled for customer experience data collection.
		/// </summary>
		public bool HasCeEnablement { get; set; }

		/// <summary>
		/// Gets or sets whether the crash report dialog may be shown to the account's user.
		/// </summary>
		public bool CrashReportDialogAllowed { get; set; }

		/// <summary>
		/// Gets or sets the user's answer to the request to run the agent; null when not asked yet.
		/// </summary>
		public bool? HasGivenPermission { get; set; }

		/// <summary>
		/// Gets or sets the ID of the configuration set assigned to the account; the center's
		/// default set is <see cref="ConfigurationSetData.DefaultID"/>.
		/// </summary>
		public int ConfigurationSetID { get; set; } = ConfigurationSetData.DefaultID;

		public override string ToString()
		{
			return string.Format("[AccountID={0}, HasCeEnablement={1}]", AccountID, HasCeEnablement);
		}
	}
}
