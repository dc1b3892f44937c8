using System.Runtime.InteropServices;

namespace QUAREVIA.Market.UI.SymbolGroup.COMContract
{
    /// <summary>
    /// Receives the host's answer to a symbol resolution request.
    /// </summary>
    [ComVisible(true)]
    public interface ISymbolResolutionCallback
    {
        /// <summary>The proposed name was resolved to <paramref name="symbol"/>.</summary>
        void OnSymbolResolved(string proposedName, ref SymbolInfo symbol);

        /// <summary>The proposed name could not be resolved.</summary>
        void OnSymbolResolutionFailed(string proposedName, ref SymbolInfo displayInfo, string errorMessage);
    }
}
