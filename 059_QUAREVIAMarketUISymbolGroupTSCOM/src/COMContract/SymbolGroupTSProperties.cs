namespace QUAREVIA.Market.UI.SymbolGroupTS.COMContract
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Display properties of the time and sales control as the host reads and writes them.
    /// </summary>
    [ComVisible(true)]
    public struct SymbolGroupTSProperties
    {
        /// <summary>Columns shown, in order.</summary>
        public SymbolGroupTSField[] Fields;

        /// <summary>Whether the newest trade is shown at the top.</summary>
        public bool ShowTradesFromTop;

        /// <summary>Most trades kept.</summary>
        public int MaxItemsCount;

        /// <summary>Interval, in milliseconds, between grid updates.</summary>
        public int UpdateGridInterval;

        /// <summary>Precision of the trade times.</summary>
        public TimeResolution TimeDisplayResolution;
    }
}
