using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.News.Utility;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.VisualComponents
{
    /// <summary>
    /// Controls a display of plain text.
    /// </summary>
    internal sealed class Label : IVisualComponent
    {
        /// <summary>
        /// The bounds for text.
        /// </summary>
        private Rectangle _bounds;

        /// <summary>
        /// The text to display.
        /// </summary>
        private string _text;

        /// <summary>
        /// The font to display a text.
        /// </summary>
        private Font _font;

        /// <summary>
        /// THe color to display a text.
        /// </summary>
        private Color _color;

        /// <summary>
        /// The visibility of the label
        /// </summary>
        private bool _visible;

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text
        {
            get => _text;
            set => _text = Guard.ArgumentNotNull(value, nameof(value));
        }

        /// <summary>
        /// Gets or sets the location of the component.
        /// </summary>
        public Point Location
        {
            get => _bounds.Location;
            set => _bounds.Location = value;
        }

        /// <summary>
        /// Creates a new <see cref="System.SplashScreen.UI.Controls.Component.Label"/>.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="location">The top left coordinate of the <see cref="System.SplashScreen.UI.Controls.Component.Label"/>.</param>
        /// <param name="maxWidth">The maximum width.</param>
        /// <param name="font">The font to display.</param>
        /// <param name="color">The color to display.</param>
        public Label(string text, Point location, int maxWidth, Font font, Color color)
        {
            _text = Guard.ArgumentNotNull(text, nameof(text));
            _font = Guard.ArgumentNotNull(font, nameof(font));
            // The height is fixed to one line of the font, truncated to whole units, so the label
            // only ever shows a single line.
            _bounds = new Rectangle(location, new Size(maxWidth, measureLabelHeight(_font)));
            _color = color;
            _visible = true;
        }

        /// <summary>
        /// Measures the text size by using the <see cref="System.Drawing.Graphics"/>.
        /// </summary>
        /// <returns>The text size.</returns>
        public Size MeasureTextSize()
        {
            // This measures the whole text without the NoPadding flag, so the result can differ
            // from the width Draw uses.
            return TextRenderer.MeasureText(_text, _font);
        }

        /// <summary>
        /// Sets the maximum width to the label drawing.
        /// </summary>
        /// <param name="maxWidth">The maximum width.</param>
        public void SetMaxWidth(int maxWidth)
        {
            _bounds.Size = new Size(maxWidth, _bounds.Height);
        }

        /// <summary>
        /// Renders the visual component.
        /// </summary>
        /// <param name="g">The <see cref="System.Drawing.Graphics"/> to draw it.</param>
        public void Draw(Graphics g)
        {
            // Text wider than the bounds ends in an ellipsis, and text below the single line is
            // clipped.
            TextRenderer.DrawText(g, _text, _font, _bounds, _color,
                TextFormatFlags.NoPadding | TextFormatFlags.EndEllipsis);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the element may be rendered.
        /// </summary>
        public bool Visible
        {
            get => _visible;
            set => _visible = value;
        }

        /// <summary>
        /// Gets the height of a line by specified font.
        /// </summary>
        /// <param name="font">The font to measure a line width.</param>
        /// <returns>The height of the line in device dependent units.</returns>
        private int measureLabelHeight(Font font)
        {
            var fontFamily = new FontFamily(font.Name);
            // This is the same line-height formula as in VisualHeadlineMeasurer, but truncated to
            // an integer.
            return (int)(fontFamily.GetLineSpacing(font.Style) * font.Size / fontFamily.GetEmHeight(font.Style));
        }
    }
}
