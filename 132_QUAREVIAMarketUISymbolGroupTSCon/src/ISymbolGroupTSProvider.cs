/*
 * Declares a one-method contract for opening a trade interface for a named symbol.
 */
namespace QUAREVIA.Market.UI.SymbolGroupTS.Controls
{
    public interface ISymbolGroupTSProvider
    {
        void LaunchTradeInterface(string symbolName);
    }
}
