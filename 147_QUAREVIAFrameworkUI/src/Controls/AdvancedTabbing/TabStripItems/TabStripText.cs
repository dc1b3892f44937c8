/*
 * Draws a tab whose face is one line of centred text, bold while selected and grey while disabled.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.AdvancedTabbing.TabStripItems
{
    /// <summary>A tab showing a line of text (bold while selected).</summary>
    public class TabStripText : TabStripItem
    {
        /// <summary>
        /// Space added on each side of the measured text. Text measuring 40 by 15 gives a tab 64 by
        /// 23.
        /// </summary>
        private const int HorizontalPadding = 12;
        private const int VerticalPadding = 4;

        public TabStripText(TabContext context, string text)
            : base(context)
        {
            // Null becomes an empty string before it is measured or drawn.
            Text = text ?? string.Empty;
        }

        public string Text { get; set; }

        public override Size GetPreferredSize(Graphics graphics, Font font)
        {
            using (Font bold = new Font(font, FontStyle.Bold))
            {
                // Measured bold so the tab does not change width when it becomes selected.
                Size text = TextRenderer.MeasureText(graphics, Text, bold, Size.Empty, TextFormatFlags.NoPrefix);
                return new Size(text.Width + 2 * HorizontalPadding, text.Height + 2 * VerticalPadding);
            }
        }

        public override void PaintFace(Graphics graphics, Rectangle bounds, Font font, Color foreColor, bool selected)
        {
            // A bold font is created only for the selected tab and is disposed in finally. The
            // caller's font is never disposed. Text wider than the tab ends in an ellipsis.
            Font face = selected ? new Font(font, FontStyle.Bold) : font;
            try
            {
                TextRenderer.DrawText(graphics, Text, face, bounds, Enabled ? foreColor : SystemColors.GrayText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis);
            }
            finally
            {
                if (!ReferenceEquals(face, font))
                    face.Dispose();
            }
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
