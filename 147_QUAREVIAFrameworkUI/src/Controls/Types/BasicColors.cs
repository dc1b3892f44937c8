using System.Drawing;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.Types
{
    /// <summary>
    /// A background and a foreground colour, as a cell or a label is painted with. Two instances
    /// are equal when both colours are equal.
    /// </summary>
    public class BasicColors
    {
        /// <summary>
        /// Creates an instance with both colours empty.
        /// </summary>
        public BasicColors()
            : this(Color.Empty, Color.Empty)
        {
        }

        /// <summary>
        /// Creates an instance with the given colours.
        /// </summary>
        /// <param name="backColor">Background colour.</param>
        /// <param name="foreColor">Foreground (text) colour.</param>
        public BasicColors(Color backColor, Color foreColor)
        {
            BackColor = backColor;
            ForeColor = foreColor;
        }

        /// <summary>
        /// Gets or sets the background colour.
        /// </summary>
        public Color BackColor { get; set; }

        /// <summary>
        /// Gets or sets the foreground (text) colour.
        /// </summary>
        public Color ForeColor { get; set; }

        /// <summary>
        /// Gets whether both colours are empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return BackColor.IsEmpty && ForeColor.IsEmpty; }
        }

        /// <summary>
        /// Compares both colours.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as BasicColors;
            return other != null && other.BackColor == BackColor && other.ForeColor == ForeColor;
        }

        /// <summary>
        /// Combines the hash codes of both colours.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, BackColor), ForeColor);
        }

        /// <summary>
        /// Returns the colours as text, for logs.
        /// </summary>
        public override string ToString()
        {
            return string.Format("BackColor={0}, ForeColor={1}", BackColor, ForeColor);
        }
    }
}
