namespace QUAREVIA.Market.UI.SymbolGroupTS.COMContract
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Aggressor side of a trade as the host passes it.
    /// </summary>
    [ComVisible(true)]
    public enum TradeSide
    {
        /// <summary>Aggressor unknown.</summary>
        Undefined,

        /// <summary>Buy (bid) aggressor.</summary>
        Buy,

        /// <summary>Sell (ask) aggressor.</summary>
        Sell
    }
}
