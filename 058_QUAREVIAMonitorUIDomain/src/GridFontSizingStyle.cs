namespace QUAREVIA.Monitor.UI.Domain
{
	using System.Drawing;

	using QUAREVIA.Market.UI.Accessories.Preferences;

	using FontFamily = QUAREVIA.Market.UI.Accessories.Preferences.FontFamily;

	internal sealed class GridFontSizingStyle : FontSizingStyle
	{
		/// <summary>
		/// Creates new instance of <see cref="GridFontSizingStyle"/> class.
		/// </summary>
		public GridFontSizingStyle()
		{
		}

		/// <summary>
		/// Creates new instance of <see cref="GridFontSizingStyle"/> class using
		/// specified parent style.
		/// </summary>
		public GridFontSizingStyle(ControlStyleBase parentStyle) : base(parentStyle)
		{
		}

		/// <summary>
		/// Each size step gets a Segoe font of that step, unlike the base class default, which uses
		/// ExtraSmall for every step.
		/// </summary>
		protected override Font CreateDefaultItemValue(FontSize itemIndex)
		{
			return FontFactory.CreateFont(FontFamily.Segoe, itemIndex);
		}
	}
}
