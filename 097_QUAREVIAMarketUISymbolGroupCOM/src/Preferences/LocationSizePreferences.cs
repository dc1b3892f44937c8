using System.Runtime.InteropServices;

namespace QUAREVIA.Market.UI.Preferences.COMContract
{
    /// <summary>
    /// Screen bounds of a window as the host stores them.
    /// </summary>
    [ComVisible(true)]
    public struct LocationSizePreferences
    {
        /// <summary>Left edge.</summary>
        public int X;

        /// <summary>Top edge.</summary>
        public int Y;

        /// <summary>Width.</summary>
        public int Width;

        /// <summary>Height.</summary>
        public int Height;
    }
}
