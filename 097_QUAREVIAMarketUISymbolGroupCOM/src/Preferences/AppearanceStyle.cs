using System.Runtime.InteropServices;

namespace QUAREVIA.Market.UI.Preferences.COMContract
{
    /// <summary>
    /// Look of the framework's controls as the host sets it; the names are those of the
    /// controls' own appearance styles.
    /// </summary>
    [ComVisible(true)]
    public enum AppearanceStyle
    {
        /// <summary>The controls' Default look.</summary>
        Default,

        /// <summary>The controls' Inherit look.</summary>
        Inherit,

        /// <summary>The controls' Standard look.</summary>
        Standard,

        /// <summary>The controls' Flat look.</summary>
        Flat,

        /// <summary>The controls' Skinned look.</summary>
        Skinned,

        /// <summary>The controls' _3D look.</summary>
        _3D,

        /// <summary>The controls' Web look.</summary>
        Web,

        /// <summary>The controls' Trading look.</summary>
        Trading,

        /// <summary>The controls' Classic look.</summary>
        Classic,

        /// <summary>The controls' DefaultClassic look.</summary>
        DefaultClassic,

        /// <summary>The controls' Style1 look.</summary>
        Style1,

        /// <summary>The controls' Style2 look.</summary>
        Style2,

        /// <summary>The controls' Green look.</summary>
        Green,

        /// <summary>The controls' Custom look.</summary>
        Custom,

        /// <summary>The controls' Light look.</summary>
        Light,

        /// <summary>The controls' Button look.</summary>
        Button,

        /// <summary>The controls' MetroLike look.</summary>
        MetroLike,

        /// <summary>The controls' Squared look.</summary>
        Squared,

        /// <summary>The controls' Cancel look.</summary>
        Cancel,

        /// <summary>The controls' NoBorders look.</summary>
        NoBorders,

        /// <summary>The controls' Office look.</summary>
        Office,

        /// <summary>The controls' Office2007 look.</summary>
        Office2007,

        /// <summary>The controls' Office2010 look.</summary>
        Office2010,

        /// <summary>The controls' Gradient look.</summary>
        Gradient,

        /// <summary>The controls' DoubleGradient look.</summary>
        DoubleGradient,

        /// <summary>The controls' FlatGradient look.</summary>
        FlatGradient,

        /// <summary>The controls' Options look.</summary>
        Options,

        /// <summary>The controls' Borderless look.</summary>
        Borderless
    }
}
