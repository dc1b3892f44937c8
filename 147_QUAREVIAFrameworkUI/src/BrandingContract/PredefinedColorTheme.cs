using System;
using System.Drawing;

namespace QUAREVIA.Framework.UI.BrandingContract
{
    /// <summary>
    /// A colour theme of grids (monitors, option windows) that a brand defines.
    /// </summary>
    public class PredefinedColorTheme
    {
        /// <summary>Gets or sets the identifier of the theme.</summary>
        public Guid ThemeId { get; set; }

        /// <summary>Gets or sets the name shown to the user.</summary>
        public string Name { get; set; }

        /// <summary>Gets or sets the background of the headers.</summary>
        public Color HeaderBackgroundColor { get; set; }

        /// <summary>Gets or sets the text colour of the headers.</summary>
        public Color HeaderTextColor { get; set; }

        /// <summary>Gets or sets the text colour of the cells.</summary>
        public Color TextColor { get; set; }

        /// <summary>Gets or sets the background of odd rows.</summary>
        public Color OddRowsColor { get; set; }

        /// <summary>Gets or sets the background of even rows.</summary>
        public Color EvenRowsColor { get; set; }

        /// <summary>Gets or sets the colour of the grid lines.</summary>
        public Color GridlinesColor { get; set; }

        /// <summary>Gets or sets the colour of the lines between headers.</summary>
        public Color HeaderDividerColor { get; set; }
    }
}
