namespace QUAREVIA.Monitor.UI.Domain
{
	using System.Drawing;

	using QUAREVIA.Market.UI.Accessories.Preferences;

	using FontFamily = QUAREVIA.Market.UI.Accessories.Preferences.FontFamily;

	internal sealed class PriceFontSizingStyle : FontSizingStyle
	{
		/// <summary>
		/// Creates new instance of <see cref="PriceFontSizingStyle"/> class.
		/// </summary>
		public PriceFontSizingStyle()
		{
		}

		/// <summary>
		/// Creates new instance of <see cref="PriceFontSizingStyle"/> class using
		/// specified parent style.
		/// </summary>
		public PriceFontSizingStyle(ControlStyleBase parentStyle) : base(parentStyle)
		{
		}

		/// <summary>
		/// Price cells use the tabular font family for each size step.
		/// </summary>
		protected override Font CreateDefaultItemValue(FontSize itemIndex)
		{
			return FontFactory.CreateFont(FontFamily.Tabular, itemIndex);
		}
	}
}
