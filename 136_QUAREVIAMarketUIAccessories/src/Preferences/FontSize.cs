namespace QUAREVIA.Market.UI.Accessories.Preferences
{
	/// <summary>
	/// Font size steps, ordered from smallest to largest, stored as a byte.
	/// </summary>
	public enum FontSize : byte
	{
		ExtraSmall,
		Smaller,
		Small,
		Medium,
		Large,
		ExtraLarge,
		Wallboard
	}
}
