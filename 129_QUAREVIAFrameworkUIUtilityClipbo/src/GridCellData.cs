/*
 * Immutable text and styling of one grid cell, read by GridToClipboardFormatsConverter when it
 * builds the serializable rows. The shorter constructor leaves FontFamily null and FontSize 0, and
 * the converter treats both as unset and leaves them out of the XML.
 */
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Utility.Clipboard
{
	[DebuggerStepThrough]
	public sealed class GridCellData : IGridCellData
	{
		public GridCellData(
			Color? bgColor,
			Color textColor,
			HorizontalAlignment alignment,
			FontStyle fontStyle,
			string text)
		{
			TextHorizontalAlignment = alignment;
			BackgroundColor = bgColor;
			TextColor = textColor;
			Text = text;
			FontStyle = fontStyle;
		}

		public GridCellData(
			Color? bgColor,
			Color textColor,
			HorizontalAlignment alignment,
			FontStyle fontStyle,
			string text,
			string fontFamily,
			float fontSize)
			: this(bgColor, textColor, alignment, fontStyle, text)
		{
			// Only sizes of zero or more pass this check; zero later counts as no size at all.
			QUAREVIAUtils.VerifyArgument(fontSize >= 0, "fontSize");
			FontFamily = fontFamily;
			FontSize = fontSize;
		}

		#region IGridCellData Members

		public Color? BackgroundColor { get; }

		public Color TextColor { get; }

		public HorizontalAlignment TextHorizontalAlignment { get; }

		public string Text { get; }

		public FontStyle FontStyle { get; }

		public string FontFamily { get; }

		public float FontSize { get; }

		#endregion
	}
}
