/*
 * Draws a TokenedText edit value fragment by fragment, with selected fragments in bold. Any other
 * value falls back to the base text drawing. The view info measures the fragment sizes and an
 * optional ellipsis size for the available width. Fragments are then placed left to right at an
 * advancing X. The style provider and its fonts are created for each draw and disposed when
 * drawing ends.
 */
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;

namespace QUAREVIA.SymbolSearch.Client.Tokening
{
	internal class TokenedTextEditPainter : TextEditPainter
	{
		protected override void DrawString(ControlGraphicsInfoArgs info, Rectangle bounds, string text, DevExpress.Utils.AppearanceObject appearance)
		{
			TokenedTextEditViewInfo viewInfo = (TokenedTextEditViewInfo)info.ViewInfo;
			TokenedText tokenedText = viewInfo.EditValue as TokenedText;
			if (tokenedText == null)
			{
				base.DrawString(info, bounds, text, appearance);
				return;
			}

			GraphicsCache cache = info.Cache;
			// The format is cloned so that setting character trimming does not alter the format
			// object the appearance returned.
			StringFormat format = (StringFormat)appearance.GetTextOptions().GetStringFormat(viewInfo.DefaultTextOptions).Clone();
			format.Trimming = StringTrimming.Character;

			TokenedTextSize tokenedTextSize = viewInfo.CalcTokenedTextSize(cache, tokenedText, bounds.Width);
			Point point = bounds.Location;
			using (TextStyleProvider styleProvider = new TextStyleProvider(new TextStyle(appearance.Font))) 
			{ 
				// Drawing loops over the measured sizes, not the fragments, so only fragments that
				// have a size are drawn. The index pairs each size with the fragment at the same
				// position.
				for (int i = 0; i < tokenedTextSize.FragmentSizes.Count; ++i)
				{
					StyledText fragment = tokenedText.Fragments[i];
					Size size = tokenedTextSize.FragmentSizes[i];
					Rectangle fragmentBounds = new Rectangle(point, size);
					Font font = styleProvider.GetStyle(fragment.Style).Font;
					appearance.DrawString(cache, fragment.Text, fragmentBounds, font, format);
					point.X += size.Width;
				}

				// The ellipsis goes right after the last drawn fragment and uses the base
				// appearance font, not bold.
				if (tokenedTextSize.EllipsisSize != Size.Empty)
				{
					Rectangle ellipsisBounds = new Rectangle(point, tokenedTextSize.EllipsisSize);
					appearance.DrawString(cache, "...", ellipsisBounds, appearance.Font, format);
				}
			}
		}
	}
}
