namespace QUAREVIA.Market.UI.SymbolGroupTS.COMContract
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The host of the symbol-group time and sales control; the host program implements it.
    /// </summary>
    [ComVisible(true)]
    public interface ISymbolGroupTSHost
    {
        /// <summary>Opens the host's trading window for <paramref name="symbolName"/>.</summary>
        void LaunchTradeInterface(string symbolName);
    }
}
