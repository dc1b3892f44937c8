using System.Runtime.InteropServices;

namespace QUAREVIA.Market.UI.SymbolGroup.COMContract
{
    /// <summary>
    /// A symbol group as the host passes it.
    /// </summary>
    [ComVisible(true)]
    public struct GroupInfo
    {
        /// <summary>Name of the group.</summary>
        public string Name;

        /// <summary>Whether the group may not be changed.</summary>
        public bool IsReadOnly;
    }
}
