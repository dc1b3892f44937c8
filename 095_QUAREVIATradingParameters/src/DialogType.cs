/*
 * Dialog kinds, and the hedge classification stored per side on each leg.
 */
namespace QUAREVIA.Trading.Parameters
{
    public enum DialogType
    {
        Symbol
    }

    public enum HedgeType
    {
        Undefined,
        Speculation,
        Arbitrage,
        Hedge
    }
}
