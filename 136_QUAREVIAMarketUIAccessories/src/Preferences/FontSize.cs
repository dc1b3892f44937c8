namespace QUAREVIA.Market.UI.Accessories.Preferences
{
	/// <summary>
	/// Font size steps, ordered from smallest to largest, stored as a byte.
	/// </summary>
	public enum FontSize : byte
	{
		ExtraSmall,
		Small,
		Medium,
		Large,
		ExtraLarge,
		Wallboard,
		/// <summary>The step between extra small and small (058's monitor fonts).</summary>
		Smaller,
		/// <summary>The option window's own font size, unscaled (033).</summary>
		Original,
		/// <summary>The monitor's default size (058's MonitorControlStyle default); 060's MonitorPreferences default.</summary>
		Regular = Medium,
		/// <summary>The one size the three smaller old sizes become (060's FontSizeVersionConverter); the monitor's default.</summary>
		Normal = Medium
	}
}
