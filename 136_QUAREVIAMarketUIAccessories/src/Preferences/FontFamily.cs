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
		Tabular,
		/// <summary>Verdana (033's option window).</summary>
		Verdana
	}
}
