namespace QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup
{
	/// <summary>
	/// Distinct removes duplicate entries from a group; All keeps every entry.
	/// </summary>
	public enum EntryDuplicationMode
	{
		Distinct,
		All
	}
}
