using System.Runtime.InteropServices;

namespace QUAREVIA.Market.UI.SymbolGroup.COMContract
{
    /// <summary>
    /// The host of the symbol-group editor; the host program implements it. It stores the
    /// groups, resolves symbols and opens trading windows.
    /// </summary>
    [ComVisible(true)]
    public interface ISymbolGroupHost
    {
        /// <summary>Stores a new group.</summary>
        void AddGroup(string groupName, SymbolInfo[] symbols);

        /// <summary>Deletes a group.</summary>
        void DeleteGroup(string groupName);

        /// <summary>Renames a group and replaces its symbols.</summary>
        void ChangeGroup(string groupNameOld, string groupNameNew, SymbolInfo[] symbols);

        /// <summary>Returns the symbols of a group.</summary>
        void GetGroupSymbols(string groupName, ref SymbolInfo[] symbols);

        /// <summary>Returns all groups.</summary>
        void GetGroups(ref GroupInfo[] groups);

        /// <summary>Resolves a typed symbol and answers through <paramref name="callback"/>.</summary>
        void AsyncResolveSymbol(bool isCommodity, string proposedName, ISymbolResolutionCallback callback);

        /// <summary>Opens the host's trading window for a symbol.</summary>
        void LaunchTradeInterface(string symbolName);

        /// <summary>Tells the host that the editor window was closed.</summary>
        void SymbolGroupFormClosed();
    }
}
