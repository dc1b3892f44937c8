/*
 * Classifies grid regions such as headers, cells, the band panel and empty areas; Unknown is
 * first, so a default value reads as Unknown.
 */
namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Utility
{
    enum ViewAreaType
    {
        Unknown,
        EmptyArea,
        EmptyRowsArea,
        BandPanel,
        SymbolHeader,
        LabelHeader,
        IndicatorHeader,
        ChartHeader,
        SymbolCell,
        LabelCell,
        IndicatorCell,
        NewRowHeaderOrSymbolCell,
        NewRowEmptyCell,
		TradingHeader,
        TradingCell,
        UserValueHeader,
        UserValueCell,
        RowHeaderCell
    }
}
