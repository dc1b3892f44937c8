using System.Drawing;

namespace QUAREVIA.Framework.UI.Controls.ColorPicker
{
    /// <summary>
    /// A colour choice: a colour, or "no colour". Two choices are equal when both the colour and
    /// the no-colour flag are equal.
    /// </summary>
    public class ColorPick
    {
        /// <summary>Creates a choice of <paramref name="color"/>.</summary>
        public ColorPick(Color color)
            : this(color, false)
        {
        }

        /// <summary>Creates a choice of <paramref name="color"/>, or of no colour when <paramref name="noColor"/>.</summary>
        public ColorPick(Color color, bool noColor)
        {
            Color = color;
            NoColor = noColor;
        }

        /// <summary>Gets the colour.</summary>
        public Color Color { get; private set; }

        /// <summary>Gets whether "no colour" is chosen.</summary>
        public bool NoColor { get; private set; }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            var other = obj as ColorPick;
            return other != null && other.Color.ToArgb() == Color.ToArgb() && other.NoColor == NoColor;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return Color.ToArgb() ^ (NoColor ? 1 : 0);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return NoColor ? "No color" : Color.ToString();
        }
    }
}
