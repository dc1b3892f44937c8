using System.Drawing;

namespace QUAREVIA.Framework.UI.Controls.Types
{
    /// <summary>
    /// The two colours of a vertical gradient: the top colour and the bottom colour.
    /// </summary>
    public class DoubleColor
    {
        /// <summary>
        /// Creates a gradient from <paramref name="topColor"/> to <paramref name="bottomColor"/>.
        /// </summary>
        public DoubleColor(Color topColor, Color bottomColor)
        {
            TopColor = topColor;
            BottomColor = bottomColor;
        }

        /// <summary>
        /// Gets the colour at the top of the gradient.
        /// </summary>
        public Color TopColor { get; private set; }

        /// <summary>
        /// Gets the colour at the bottom of the gradient.
        /// </summary>
        public Color BottomColor { get; private set; }
    }
}
