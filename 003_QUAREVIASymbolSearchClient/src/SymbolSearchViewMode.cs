/*
 * Two symbol search view modes, Normal and EnabledOnly, numbered zero and one.
 */
namespace QUAREVIA.SymbolSearch.Client
{
    public enum SymbolSearchViewMode
    {
        Normal,
        EnabledOnly
    };
}
