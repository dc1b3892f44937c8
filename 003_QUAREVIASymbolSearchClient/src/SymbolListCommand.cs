/*
 * Names the commands a symbol list offers, from copying the selection and selecting everything to
 * opening the display views and the preferred double-click action.
 */
#pragma warning disable 169
#pragma warning disable 168

namespace QUAREVIA.SymbolSearch.Client {
    public enum SymbolListCommand {
        CopySelection,
        SelectAll,
        DisplayChart,
        DisplayCSpec,
        DisplayTS,
        DisplaySpreadPyramid,
        PreferredActionOnDblClickOnSymbol,
    }
}

#pragma warning restore 168
#pragma warning restore 169
