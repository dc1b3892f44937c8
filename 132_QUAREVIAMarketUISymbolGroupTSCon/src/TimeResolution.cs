/*
 * Lists time precisions, coarsest first, which the properties' TimeDisplayResolution field selects
 * between.
 */
namespace QUAREVIA.Market.UI.SymbolGroupTS.Controls
{
    public enum TimeResolution
    {
        Minute,

        Second,

        Millisecond
    }
}
