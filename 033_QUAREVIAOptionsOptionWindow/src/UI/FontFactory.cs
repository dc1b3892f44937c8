using System.Collections.Generic;
using System.Drawing;

using QUAREVIA.Market.UI.Accessories.Preferences;

using FontFamily = QUAREVIA.Market.UI.Accessories.Preferences.FontFamily;

namespace QUAREVIA.Options.OptionWindow.UI
{
	/// <summary>
	/// Creates the grid font of the option window from the family and size chosen in the display
	/// preferences. The caller owns the returned font and disposes it.
	/// </summary>
	internal static class FontFactory
	{
		/// <summary>
		/// Point size of every preference size; Original is the size the window is designed with.
		/// </summary>
		private static readonly Dictionary<FontSize, float> _pointSizes = new Dictionary<FontSize, float>
		{
			{ FontSize.Original, 8.25f },
			{ FontSize.ExtraSmall, 7f },
			{ FontSize.Small, 8f },
			{ FontSize.Medium, 9f },
			{ FontSize.Large, 10f },
			{ FontSize.ExtraLarge, 12f },
			{ FontSize.Wallboard, 18f }
		};

		/// <summary>
		/// Returns a new font of the given family (named as the enum member) and preference size.
		/// </summary>
		public static Font CreateFont(FontFamily fontFamily, FontSize fontSize)
		{
			float pointSize;
			if (!_pointSizes.TryGetValue(fontSize, out pointSize))
			{
				pointSize = _pointSizes[FontSize.Original];
			}
			return new Font(fontFamily.ToString(), pointSize, FontStyle.Regular, GraphicsUnit.Point);
		}
	}
}
