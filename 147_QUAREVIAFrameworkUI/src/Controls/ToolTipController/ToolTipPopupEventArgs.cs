using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.Controls.ToolTipController
{
    /// <summary>
    /// Asks for the text of a text tooltip at a mouse position: the handler sets the text (an
    /// empty text shows no tooltip) and may colour its lines and the background.
    /// </summary>
    public class ToolTipPopupEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the request for <paramref name="mouseLocation"/>.
        /// </summary>
        public ToolTipPopupEventArgs(Point mouseLocation)
        {
            MouseLocation = mouseLocation;
            Text = string.Empty;
            HorizontalAlignment = HorizontalAlignment.Center;
        }

        /// <summary>Gets the mouse position in the coordinates of the control.</summary>
        public Point MouseLocation { get; private set; }

        /// <summary>Gets or sets the text; lines are separated by new lines.</summary>
        public string Text { get; set; }

        /// <summary>Gets or sets the colours of the lines (line i takes colour i, later lines the last one).</summary>
        public Color[] LineColors { get; set; }

        /// <summary>Gets or sets the background of the tooltip (the default when empty).</summary>
        public Color BackColor { get; set; }

        /// <summary>Gets or sets the alignment of the lines.</summary>
        public HorizontalAlignment HorizontalAlignment { get; set; }
    }
}
