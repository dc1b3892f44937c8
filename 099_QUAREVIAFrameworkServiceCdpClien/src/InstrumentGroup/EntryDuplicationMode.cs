namespace QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup
{
	/// <summary>
	/// Distinct removes duplicate entries from a group; All keeps every entry. ShowDuplicateEntries,
	/// Include and Keep are other names of All.
	/// </summary>
	public enum EntryDuplicationMode
	{
		Distinct,
		All,
		ShowDuplicateEntries = All,
		Include = All,
		Keep = All
	}
}
