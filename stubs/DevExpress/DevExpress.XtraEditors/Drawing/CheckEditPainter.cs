// Stands in for the DevExpress library: paints check and picture editors.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Drawing
{
    /// <summary>Paints a check editor: the glyph and the caption.</summary>
    internal class CheckEditPainter : BaseEditPainter
    {
        protected override void DrawContent(ControlGraphicsInfoArgs info)
        {
            base.DrawContent(info);
            var viewInfo = (CheckEditViewInfo)info.ViewInfo;
            viewInfo.CheckInfo.Cache = info.Cache;
            DrawCheck(viewInfo.CheckInfo);
            if (!string.IsNullOrEmpty(viewInfo.DisplayText))
            {
                using (StringFormat format = viewInfo.Appearance.GetStringFormat())
                {
                    Color fore = viewInfo.State == ObjectState.Disabled ? SystemColors.GrayText : viewInfo.Appearance.GetForeColor();
                    info.Graphics.DrawString(viewInfo.DisplayText, viewInfo.Appearance.GetFont(), info.Cache.GetSolidBrush(fore), viewInfo.CaptionRect, format);
                }
            }
        }

        /// <summary>Draws a check glyph: its picture when one is set, else a check box or radio button.</summary>
        internal static void DrawCheck(CheckObjectInfoArgs args)
        {
            Graphics g = args.Graphics;
            Rectangle r = args.GlyphRect;
            Image picture = args.CheckState == CheckState.Checked ? args.PictureChecked : args.PictureUnchecked;
            if (picture != null)
            {
                g.DrawImage(picture, new Rectangle(r.X + (r.Width - picture.Width) / 2, r.Y + (r.Height - picture.Height) / 2, picture.Width, picture.Height));
                return;
            }
            ButtonState state = args.CheckState == CheckState.Checked ? ButtonState.Checked : ButtonState.Normal;
            if (args.State.HasFlag(ObjectState.Disabled))
                state |= ButtonState.Inactive;
            if (args.CheckStyle == CheckStyles.Radio)
                ControlPaint.DrawRadioButton(g, r, state);
            else if (args.CheckState == CheckState.Indeterminate)
                ControlPaint.DrawMixedCheckBox(g, r, ButtonState.Checked);
            else
                ControlPaint.DrawCheckBox(g, r, state | ButtonState.Flat);
        }
    }

    /// <summary>Paints a picture editor: the image, or the null text.</summary>
    internal class PictureEditPainter : BaseEditPainter
    {
        protected override void DrawContent(ControlGraphicsInfoArgs info)
        {
            base.DrawContent(info);
            var viewInfo = (PictureEditViewInfo)info.ViewInfo;
            if (viewInfo.Image != null)
                info.Graphics.DrawImage(viewInfo.Image, viewInfo.ImageRect);
            else if (!string.IsNullOrEmpty(viewInfo.DisplayText))
                viewInfo.Appearance.DrawString(info.Cache, viewInfo.DisplayText, viewInfo.ContentRect);
        }
    }
}
