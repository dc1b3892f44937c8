using System.Drawing;

using QUAREVIA.Framework.UI.Controls.ColorPicker;

namespace QUAREVIA.Framework.UI.Controls.ColorListBox
{
    /// <summary>
    /// An entry of a <see cref="ColorListBox"/>: a named colour setting.
    /// </summary>
    public class ColorListBoxItem
    {
        /// <summary>
        /// Creates the entry <paramref name="name"/> with <paramref name="color"/>; when
        /// <paramref name="allowNoColor"/>, "no colour" can be chosen for it.
        /// </summary>
        public ColorListBoxItem(string name, Color color, bool allowNoColor)
        {
            Name = name;
            ColorPick = new ColorPick(color);
            AllowNoColor = allowNoColor;
        }

        /// <summary>Gets the name of the setting.</summary>
        public string Name { get; private set; }

        /// <summary>Gets the chosen colour.</summary>
        public ColorPick ColorPick { get; internal set; }

        /// <summary>Gets whether "no colour" can be chosen.</summary>
        public bool AllowNoColor { get; private set; }

        /// <summary>Returns the name.</summary>
        public override string ToString()
        {
            return Name ?? string.Empty;
        }
    }
}
