using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.Drawing;

namespace QUAREVIA.Framework.UI.Controls.Utility
{
    /// <summary>
    /// Drawing of the framework's small glyphs (check boxes, spin arrows) and GDI text, for
    /// controls and table cells that paint themselves.
    /// </summary>
    public static class ControlPaint
    {
        /// <summary>
        /// Side of the check box drawn by <see cref="DrawCheckBox"/>, in pixels.
        /// </summary>
        public const int CHECK_BOX_SIZE = 11;

        /// <summary>
        /// Draws an empty check box of <see cref="CHECK_BOX_SIZE"/> pixels at the origin of
        /// <paramref name="graphics"/> (callers translate the graphics to the glyph position).
        /// </summary>
        public static void DrawCheckBox(Graphics graphics, Color fillColor, Color leftTopBorderColor,
            Color bottomRightBorderColor, Color shadowColor)
        {
            int last = CHECK_BOX_SIZE - 1;
            using (var fill = new SolidBrush(fillColor))
            {
                graphics.FillRectangle(fill, 1, 1, CHECK_BOX_SIZE - 2, CHECK_BOX_SIZE - 2);
            }

            using (var shadow = new Pen(shadowColor))
            {
                // The inner shadow runs along the top and left inside the border.
                graphics.DrawLine(shadow, 1, 1, last - 1, 1);
                graphics.DrawLine(shadow, 1, 1, 1, last - 1);
            }

            using (var leftTop = new Pen(leftTopBorderColor))
            using (var bottomRight = new Pen(bottomRightBorderColor))
            {
                graphics.DrawLine(leftTop, 0, last, 0, 0);
                graphics.DrawLine(leftTop, 0, 0, last, 0);
                graphics.DrawLine(bottomRight, last, 0, last, last);
                graphics.DrawLine(bottomRight, last, last, 0, last);
            }
        }

        /// <summary>
        /// Draws the mark of <paramref name="checkState"/> into a check box drawn by
        /// <see cref="DrawCheckBox"/>: a tick when checked, a filled square when indeterminate.
        /// </summary>
        public static void DrawCheckBoxMark(Graphics graphics, Color checkMarkColor, CheckState checkState)
        {
            switch (checkState)
            {
                case CheckState.Checked:
                    using (var pen = new Pen(checkMarkColor, 1.6f))
                    {
                        SmoothingMode old = graphics.SmoothingMode;
                        graphics.SmoothingMode = SmoothingMode.AntiAlias;
                        graphics.DrawLines(pen, new[] { new PointF(2.5f, 5.5f), new PointF(4.5f, 7.5f), new PointF(8.5f, 3f) });
                        graphics.SmoothingMode = old;
                    }
                    break;

                case CheckState.Indeterminate:
                    using (var brush = new SolidBrush(checkMarkColor))
                    {
                        graphics.FillRectangle(brush, 3, 3, CHECK_BOX_SIZE - 6, CHECK_BOX_SIZE - 6);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns a method that draws an up (<paramref name="isUpArrow"/>) or down arrow in the
        /// middle of the bounds of its <see cref="PaintArgs"/>, in their foreground colour.
        /// </summary>
        public static Action<PaintArgs> GetSpinArrowDrawMethod(bool isUpArrow)
        {
            return args => drawSpinArrow(args, isUpArrow);
        }

        /// <summary>
        /// Draws text with GDI (<see cref="TextRenderer"/>), aligned in <paramref name="bounds"/>.
        /// </summary>
        /// <param name="graphics">Surface to draw on.</param>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="bounds">The area of the text.</param>
        /// <param name="color">The text colour.</param>
        /// <param name="alignment">Where the text sits in <paramref name="bounds"/>.</param>
        /// <param name="multiline">Whether the text wraps onto several lines.</param>
        /// <param name="trimming">Whether text that does not fit ends with an ellipsis.</param>
        /// <param name="noPrefix">Whether an ampersand is drawn as is instead of underlining the next character.</param>
        /// <param name="rightToLeft">Whether the text reads from right to left.</param>
        public static void DrawTextGDI(Graphics graphics, string text, Font font, Rectangle bounds, Color color,
            ContentAlignment alignment, bool multiline, bool trimming, bool noPrefix, bool rightToLeft)
        {
            if (string.IsNullOrEmpty(text) || bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }

            TextFormatFlags flags = TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
            flags |= multiline ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine;
            if (trimming)
            {
                flags |= TextFormatFlags.EndEllipsis;
            }
            if (noPrefix)
            {
                flags |= TextFormatFlags.NoPrefix;
            }
            if (rightToLeft)
            {
                flags |= TextFormatFlags.RightToLeft;
            }

            switch (alignment)
            {
                case ContentAlignment.TopLeft: flags |= TextFormatFlags.Top | TextFormatFlags.Left; break;
                case ContentAlignment.TopCenter: flags |= TextFormatFlags.Top | TextFormatFlags.HorizontalCenter; break;
                case ContentAlignment.TopRight: flags |= TextFormatFlags.Top | TextFormatFlags.Right; break;
                case ContentAlignment.MiddleLeft: flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.Left; break;
                case ContentAlignment.MiddleRight: flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.Right; break;
                case ContentAlignment.BottomLeft: flags |= TextFormatFlags.Bottom | TextFormatFlags.Left; break;
                case ContentAlignment.BottomCenter: flags |= TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter; break;
                case ContentAlignment.BottomRight: flags |= TextFormatFlags.Bottom | TextFormatFlags.Right; break;
                default: flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter; break;
            }

            TextRenderer.DrawText(graphics, text, font, bounds, color, flags);
        }

        private static void drawSpinArrow(PaintArgs args, bool isUpArrow)
        {
            Rectangle bounds = args.Bounds;
            int width = Math.Max(3, Math.Min(bounds.Width - 4, 7) | 1);
            int height = (width + 1) / 2;
            int left = bounds.X + (bounds.Width - width) / 2;
            int top = bounds.Y + (bounds.Height - height) / 2;

            Point[] triangle = isUpArrow
                ? new[] { new Point(left, top + height), new Point(left + width, top + height), new Point(left + width / 2, top) }
                : new[] { new Point(left, top), new Point(left + width, top), new Point(left + width / 2, top + height) };

            using (var brush = new SolidBrush(args.ForeColor))
            {
                args.Graphics.FillPolygon(brush, triangle);
            }
        }
    }
}
