namespace QUAREVIA.Market.UI.SymbolGroupTS.COMContract
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// A column of the time and sales grid.
    /// </summary>
    [ComVisible(true)]
    public enum SymbolGroupTSField
    {
        /// <summary>Traded volume.</summary>
        Volume,

        /// <summary>Symbol of the contract.</summary>
        Symbol,

        /// <summary>Trade price.</summary>
        Price,

        /// <summary>Trade time.</summary>
        Time
    }
}
