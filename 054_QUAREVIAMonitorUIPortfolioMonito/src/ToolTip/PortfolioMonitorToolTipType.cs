/*
 * Enumerates tooltip kinds for headers, cells and order details; Empty is first and therefore the
 * default zero value.
 */
namespace QUAREVIA.Monitor.UI.PortfolioMonitor.ToolTip
{
    enum PortfolioMonitorToolTipType
    {
        Empty,
        OutputHeader,
        ConditionHeader,
        ChartHeader,
        LabelHeader,
		TradingHeader,
        SymbolCell,
        LabelCell,
        ConditionCell,
        OutputCell,
        CellDataUnavailable,
        OrderSizeCell,
        PriceCell,
        WorkingOrderInfo,
        UserValueHeader,
        UserValueCell
    }
}
