namespace QUAREVIA.Market.UI.Accessories.Preferences
{
	/// <summary>
	/// Where settings apply. The member order differs from the on-screen order, which starts with
	/// ThisTabOnly.
	/// </summary>
	public enum PreferencesTarget : byte
	{
		ThisWindow,
		AllWindowsOfTypeOnThisPage,
		AllWindowsOfTypeOnAllPages,
		ThisTabOnly
	}
}
