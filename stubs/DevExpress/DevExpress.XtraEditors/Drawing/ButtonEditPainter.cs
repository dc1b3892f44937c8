// Stands in for the DevExpress library: paints a text editor with buttons.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Drawing
{
    /// <summary>Paints a button editor: the buttons, then the text area and the border.</summary>
    public class ButtonEditPainter : TextEditPainter
    {
        /// <inheritdoc />
        public override void Draw(ControlGraphicsInfoArgs info)
        {
            var viewInfo = info.ViewInfo as ButtonEditViewInfo;
            if (viewInfo != null)
            {
                DrawButtons(info, viewInfo, viewInfo.LeftButtons);
                DrawButtons(info, viewInfo, viewInfo.RightButtons);
            }
            base.Draw(info);
        }

        /// <summary>Fills only the text area, so that the buttons stay.</summary>
        protected override void DrawContent(ControlGraphicsInfoArgs info)
        {
            var viewInfo = info.ViewInfo as ButtonEditViewInfo;
            if (viewInfo == null)
            {
                base.DrawContent(info);
                return;
            }
            Color back = viewInfo.Appearance.GetBackColor();
            if (back.IsEmpty && viewInfo.OwnerControl != null)
                back = SystemColors.Window;
            if (!back.IsEmpty && back.A > 0)
                info.Cache.FillRectangle(back, viewInfo.ContentRect);
            if (viewInfo.AllowDrawText)
                DrawString(info, viewInfo.GetTextBounds(), viewInfo.DisplayText, NullTextAppearance(viewInfo));
        }

        /// <summary>Draws one button: its face, then its image or ellipsis and caption.</summary>
        protected virtual void DrawButton(ButtonEditViewInfo viewInfo, EditorButtonObjectInfoArgs info)
        {
            Graphics g = info.Graphics;
            Rectangle r = info.Bounds;
            if (r.Width <= 0 || r.Height <= 0)
                return;
            Color back = info.BackAppearance.GetBackColor();
            if (info.Appearance != null && info.Appearance.Options.UseBackColor)
                back = info.Appearance.GetBackColor();
            ButtonState state = info.State.HasFlag(ObjectState.Pressed) ? ButtonState.Pushed
                : info.State.HasFlag(ObjectState.Disabled) ? ButtonState.Inactive : ButtonState.Normal;
            if (back.IsEmpty)
                ControlPaint.DrawButton(g, r, state == ButtonState.Inactive ? ButtonState.Normal : state);
            else
            {
                info.Cache.FillRectangle(back, r);
                ControlPaint.DrawBorder(g, r, SystemColors.ControlDark, state == ButtonState.Pushed ? ButtonBorderStyle.Inset : ButtonBorderStyle.Outset);
            }

            if (viewInfo != null && IsSpinArrow(info.Button))
            {
                ControlPaint.DrawScrollButton(g, r, info.Button == BaseSpinEditViewInfo.UpButton ? ScrollButton.Up : ScrollButton.Down, state);
                return;
            }

            if (info.Button.Kind == ButtonPredefines.Glyph && info.IsImageExists)
            {
                Image image = info.Button.Image;
                var imageRect = new Rectangle(r.X + (r.Width - image.Width) / 2, r.Y + (r.Height - image.Height) / 2, image.Width, image.Height);
                if (state == ButtonState.Inactive)
                    ControlPaint.DrawImageDisabled(g, image, imageRect.X, imageRect.Y, Color.Empty);
                else
                    g.DrawImage(image, imageRect);
            }
            string text = !string.IsNullOrEmpty(info.Button.Caption) ? info.Button.Caption
                : info.Button.Kind == ButtonPredefines.Ellipsis ? "..." : null;
            if (!string.IsNullOrEmpty(text))
            {
                using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap })
                {
                    Color fore = state == ButtonState.Inactive ? SystemColors.GrayText : info.Appearance.GetForeColor();
                    g.DrawString(text, info.Appearance.GetFont(), info.Cache.GetSolidBrush(fore), r, format);
                }
            }
        }

        private void DrawButtons(ControlGraphicsInfoArgs info, ButtonEditViewInfo viewInfo, EditorButtonObjectCollection buttons)
        {
            foreach (EditorButtonObjectInfoArgs button in buttons)
            {
                var spin = button as SpinButtonObjectInfoArgs;
                if (spin != null)
                {
                    spin.UpButtonInfo.Cache = spin.DownButtonInfo.Cache = info.Cache;
                    DrawButton(viewInfo, spin.UpButtonInfo);
                    DrawButton(viewInfo, spin.DownButtonInfo);
                    continue;
                }
                button.Cache = info.Cache;
                DrawButton(viewInfo, button);
            }
        }

        private static bool IsSpinArrow(EditorButton button)
        {
            return button == BaseSpinEditViewInfo.UpButton || button == BaseSpinEditViewInfo.DownButton;
        }
    }
}
