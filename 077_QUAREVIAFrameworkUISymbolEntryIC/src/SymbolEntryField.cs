/*
 * Columns of a symbol record; each member's integer value indexes SymbolEntry's value array.
 */
namespace QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest
{
    internal enum SymbolEntryField
    {
        Symbol,
        Description,
        Exchange,
        Type,
        SourceSymbol,
        Volume,
        Vernacular,
        SymbolPrefix,
        SymbolSuffix,
        HiddenField,
    }
}
