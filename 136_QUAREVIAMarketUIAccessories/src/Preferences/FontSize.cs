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
		Original
	}
}
