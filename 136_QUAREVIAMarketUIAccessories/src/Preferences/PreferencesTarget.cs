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
		ThisTabOnly,
		/// <summary>060's MonitorPreferencePage: saved for every window of the type.</summary>
		Global = AllWindowsOfTypeOnAllPages,
		/// <summary>060's MonitorPreferencePage: saved for the window's group.</summary>
		Group = ThisWindow,
		/// <summary>060's MonitorPreferencePage: saved for this instance alone.</summary>
		Instance = ThisTabOnly,
		/// <summary>060's MonitorPreferencePage: saved for this instance over its group and written to global.</summary>
		InstanceOverrideGroupAndGlobal
	}
}
