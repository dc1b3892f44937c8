namespace QUAREVIA.Market.UI.Accessories.Preferences
{
	/// <summary>
	/// Font family choices for the display settings.
	/// </summary>
	public enum FontFamily
	{
		Arial,
		QuareviaSwiss,
		Segoe,
		Tabular
	}
}
