using System;

namespace QUAREVIA.Framework.UI.BrandingContract
{
    /// <summary>
    /// The colour themes a brand defines and the one a new window starts with.
    /// </summary>
    public class PredefinedColorThemes
    {
        /// <summary>Creates an empty set.</summary>
        public PredefinedColorThemes()
        {
            PredefinedColorTheme = new PredefinedColorTheme[0];
        }

        /// <summary>Gets or sets the identifier of the default theme.</summary>
        public Guid DefaultThemeId { get; set; }

        /// <summary>Gets or sets the themes, in the order they are offered.</summary>
        public PredefinedColorTheme[] PredefinedColorTheme { get; set; }
    }
}
