namespace QUAREVIA.Framework.Core.PreferencesContract.SystemWide
{
    /// <summary>
    /// Button style chosen in the application's system-wide preferences.
    /// </summary>
    public enum QUAREVIAButtonStyle
    {
        /// <summary>Normal.</summary>
        Normal,

        /// <summary>Outline.</summary>
        Outline,

        /// <summary>Standard.</summary>
        Standard,

        /// <summary>Flat.</summary>
        Flat,

        /// <summary>Simple.</summary>
        Simple,

        /// <summary>Classic.</summary>
        Classic,

        /// <summary>Balanced.</summary>
        Balanced,

        /// <summary>Subdued.</summary>
        Subdued,

        /// <summary>Three-dimensional (raised) buttons.</summary>
        _3D
    }
}
