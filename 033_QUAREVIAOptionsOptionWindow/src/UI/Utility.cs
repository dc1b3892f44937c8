/*
 * Merges a cell's colors over its row's colors and can adjust the text color for contrast.
 */
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.Utility;
using System.Drawing;

namespace QUAREVIA.Options.OptionWindow.UI
{
	internal static class Utility
	{
		public static BasicColors MergeColors(BasicColors sourceColors, BasicColors mergeColors, bool useHighContrast)
		{
			sourceColors.BackColor = mergeColors.BackColor == Color.Empty
				? sourceColors.BackColor
				: mergeColors.BackColor;
			sourceColors.ForeColor = mergeColors.ForeColor == Color.Empty
				? sourceColors.ForeColor
				: mergeColors.ForeColor;

			// This runs after the back color is merged, so contrast is computed against the final
			// background. When high contrast is off, the fore color is returned unchanged.
			if (!mergeColors.IsEmpty)
				sourceColors.ForeColor = CalculateForeColor(sourceColors.ForeColor, sourceColors.BackColor, useHighContrast);

			return sourceColors;
		}

		public static Color CalculateForeColor(Color foreColor, Color backColor, bool useHighContrast)
		{
			if (!useHighContrast)
				return foreColor;

			return ColorUtilities.CalculateAutoContrastTextColor(foreColor, backColor);
		}
	}
}
