/*
 * Text and styling of one cell. A null BackgroundColor, an empty FontFamily or a FontSize of zero
 * or less is left out when serialized.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Utility.Clipboard
{
	public interface IGridCellData
	{
		Color? BackgroundColor { get; }

		Color TextColor { get; }

		HorizontalAlignment TextHorizontalAlignment { get; }

		string Text { get; }

		FontStyle FontStyle { get; }

		string FontFamily { get; }

		float FontSize { get; }
	}
}
