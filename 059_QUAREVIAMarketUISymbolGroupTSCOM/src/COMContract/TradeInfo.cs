namespace QUAREVIA.Market.UI.SymbolGroupTS.COMContract
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// One trade as the host passes it to the time and sales control.
    /// </summary>
    [ComVisible(true)]
    public struct TradeInfo
    {
        /// <summary>Symbol of the contract traded.</summary>
        public string Contract;

        /// <summary>Price as displayed.</summary>
        public string DisplayPrice;

        /// <summary>Volume as displayed (empty if unknown).</summary>
        public string DisplayVolume;

        /// <summary>Time of the trade.</summary>
        public DateTime Time;

        /// <summary>Aggressor side.</summary>
        public TradeSide Side;
    }
}
