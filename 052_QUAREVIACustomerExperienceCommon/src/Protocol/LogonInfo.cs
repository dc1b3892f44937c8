using System;

namespace QUAREVIA.CustomerExperience.Common.Protocol
{
	/// <summary>
	/// Log on information a client gives the customer experience center to apply to its account
	/// (see <see cref="ICenterActionHandler.Logon"/>).
	/// </summary>
	[Serializable]
	public class LogonInfo
	{
	}
}
