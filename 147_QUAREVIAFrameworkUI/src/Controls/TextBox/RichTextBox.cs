using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.TextBox
{
    /// <summary>
    /// A rich text box that can tell the height its text needs.
    /// </summary>
    public class RichTextBox : System.Windows.Forms.RichTextBox
    {
        /// <summary>
        /// Returns the height, in pixels, the current text needs at the current width.
        /// </summary>
        public int GetTextContentHeight()
        {
            if (TextLength == 0)
            {
                return Font.Height;
            }

            Size size = TextRenderer.MeasureText(Text, Font, new Size(Math.Max(1, ClientSize.Width), int.MaxValue),
                TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl | TextFormatFlags.NoPrefix);
            return size.Height + 2;
        }
    }
}
