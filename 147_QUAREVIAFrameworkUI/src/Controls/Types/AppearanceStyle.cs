namespace QUAREVIA.Framework.UI.Controls.Types
{
    /// <summary>
    /// Visual style of the framework's buttons, drop-down lists and other themed controls. Each
    /// style selects the colour scheme and the border shape a control paints itself with; the
    /// painting itself is done by <see cref="QUAREVIA.Framework.UI.Controls.Utility.ButtonUtils"/>.
    /// </summary>
    public enum AppearanceStyle
    {
        /// <summary>The control's default look (same as <see cref="Standard"/>).</summary>
        Default,

        /// <summary>The style of the parent control.</summary>
        Inherit,

        /// <summary>Grey three-dimensional face.</summary>
        Standard,

        /// <summary>Flat face with a thin border.</summary>
        Flat,

        /// <summary>Skinned (glossy gradient) face.</summary>
        Skinned,

        /// <summary>Raised three-dimensional face.</summary>
        _3D,

        /// <summary>Flat web-like face.</summary>
        Web,

        /// <summary>Trading-screen face.</summary>
        Trading,

        /// <summary>Classic Windows face.</summary>
        Classic,

        /// <summary>Classic Windows face used by dialogs by default.</summary>
        DefaultClassic,

        /// <summary>First monitor button style.</summary>
        Style1,

        /// <summary>Second monitor button style.</summary>
        Style2,

        /// <summary>Green (confirming) face.</summary>
        Green,

        /// <summary>Colours set by the owner.</summary>
        Custom,

        /// <summary>Light face.</summary>
        Light,

        /// <summary>Plain button face.</summary>
        Button,

        /// <summary>Flat tile-like face with a coloured fill.</summary>
        MetroLike,

        /// <summary>Square-cornered face.</summary>
        Squared,

        /// <summary>Face of a cancelling button.</summary>
        Cancel,

        /// <summary>Face without borders.</summary>
        NoBorders,

        /// <summary>Office-like face.</summary>
        Office,

        /// <summary>Office 2007-like face.</summary>
        Office2007,

        /// <summary>Office 2010-like face.</summary>
        Office2010,

        /// <summary>Vertical gradient face.</summary>
        Gradient,

        /// <summary>Two-band (glossy) gradient face.</summary>
        DoubleGradient,

        /// <summary>Flat face with a light gradient.</summary>
        FlatGradient,

        /// <summary>Colours of an options (settings) panel; set by the owner.</summary>
        Options,

        /// <summary>Face without borders, as for buttons on a panel.</summary>
        Borderless
    }
}
