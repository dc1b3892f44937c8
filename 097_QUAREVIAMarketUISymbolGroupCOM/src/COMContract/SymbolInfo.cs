using System.Runtime.InteropServices;

namespace QUAREVIA.Market.UI.SymbolGroup.COMContract
{
    /// <summary>
    /// A symbol as the host passes it.
    /// </summary>
    [ComVisible(true)]
    public struct SymbolInfo
    {
        /// <summary>Symbol name.</summary>
        public string Name;

        /// <summary>Name shown to the user.</summary>
        public string DisplayName;

        /// <summary>Description of the instrument.</summary>
        public string Description;

        /// <summary>Whether the symbol is a commodity rather than a contract.</summary>
        public bool IsCommodity;
    }
}
