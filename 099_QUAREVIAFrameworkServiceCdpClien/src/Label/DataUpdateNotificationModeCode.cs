namespace QUAREVIA.Framework.Service.CdpClientContract.Label
{
	/// <summary>
	/// Explicit numeric codes; keep the values fixed when adding members.
	/// </summary>
	public enum DataUpdateNotificationModeCode
	{
		None = 0,
		Consolidate = 1,
		SessionInherited = 2,
		/// <summary>Legacy configuration code: consolidate with the period given beside it.</summary>
		ConsolidateAndPeriod = 3,
	}
}
