using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.Theming;

namespace QUAREVIA.Framework.UI.Controls.CheckBox
{
    /// <summary>
    /// Text and focus painting shared by the framework check box and radio button.
    /// </summary>
    internal static class OptionPainter
    {
        /// <summary>
        /// Draws the text of <paramref name="control"/> in <paramref name="textBounds"/>, and the
        /// focus rectangle around it while the control shows focus cues.
        /// </summary>
        internal static void DrawText(ButtonBase control, Graphics graphics, Rectangle textBounds,
            Color focusTextColor, Color focusRectangleColor)
        {
            bool hasFocus = control.Focused;
            Color textColor = !control.Enabled
                ? DefaultColors.TEXT_GLOBAL_COLOR_DISABLED
                : (hasFocus && !focusTextColor.IsEmpty ? focusTextColor : control.ForeColor);

            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis;
            if (!control.UseMnemonic)
            {
                flags |= TextFormatFlags.NoPrefix;
            }
            TextRenderer.DrawText(graphics, control.Text, control.Font, textBounds, textColor, flags);

            if (!hasFocus || string.IsNullOrEmpty(control.Text))
            {
                return;
            }

            Size textSize = TextRenderer.MeasureText(graphics, control.Text, control.Font, textBounds.Size, flags);
            var focus = new Rectangle(textBounds.X - 1, textBounds.Y + (textBounds.Height - textSize.Height) / 2 - 1,
                System.Math.Min(textSize.Width, textBounds.Width) + 1, textSize.Height + 1);
            if (focusRectangleColor.IsEmpty)
            {
                System.Windows.Forms.ControlPaint.DrawFocusRectangle(graphics, focus);
                return;
            }

            using (var pen = new Pen(focusRectangleColor) { DashStyle = DashStyle.Dot })
            {
                graphics.DrawRectangle(pen, focus);
            }
        }
    }
}
