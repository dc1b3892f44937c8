/*
 * Identifies each command entry the provider adds to the suggestion list.
 */
namespace QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest
{
    public enum SymbolAutosuggestCommand
    {
        Formula,
        AddMultipleMonths,
        SymbolSearch,
    }
}
