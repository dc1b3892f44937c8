namespace QUAREVIA.Market.UI.SymbolGroupTS.COMContract
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Precision trade times are shown with; the names match the control's own resolutions.
    /// </summary>
    [ComVisible(true)]
    public enum TimeResolution
    {
        /// <summary>Minutes.</summary>
        Minute,

        /// <summary>Seconds.</summary>
        Second,

        /// <summary>Milliseconds.</summary>
        Millisecond
    }
}
