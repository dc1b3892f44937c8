/*
 * Contract for an object that hands out an autosuggest manager and the fixed command entries shown
 * beside its suggestions.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.UI.Controls.Autosuggest;

namespace QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest
{
    public interface ISymbolAutosuggestProvider
    {
        IAutosuggestManager GetAutosuggestManager();
        IEnumerable<AutosuggestCommandItem> CreateCommandItems();
    }
}
