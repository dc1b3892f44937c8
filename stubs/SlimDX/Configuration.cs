// Stand-in for SlimDX's Configuration (SlimDX): library-wide switches.

namespace SlimDX
{
    /// <summary>
    /// Library-wide settings.
    /// </summary>
    public static class Configuration
    {
        /// <summary>
        /// Whether <see cref="ObjectTable"/> records where each live object was created.
        /// </summary>
        public static bool EnableObjectTracking { get; set; }
    }
}
