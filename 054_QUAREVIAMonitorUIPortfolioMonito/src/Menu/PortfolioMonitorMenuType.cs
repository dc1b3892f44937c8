/*
 * Enumerates the portfolio monitor's context menu kinds, from header and cell menus to edit,
 * sorting and resizing groups. Undefined is an alias with the same value as Empty, so the two
 * compare equal and either name may print for that value.
 */
namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Menu
{
    enum PortfolioMonitorMenuType
    {
        Empty,
        Default,
        Symbol,
        EditSymbols,
        LabelHeader,
        LabelCell,
        OutputHeader,
        ConditionHeader,
        ChartHeader,
        OutputCell,
        ConditionCell,
        Portfolios,
        AddAlerts,
        OpenRealtimeView,
        ResizeColumnsGroup,
        RowsOrderGroup,
        SortColumnGroup,
        EditLabel,
        EditTradingColumn,
        EditOutput,
        EditCondition,
        EditChart,
		TradingHeader,
        PositionCell,
        OrderSpeculationTypeCell,
        OrderFillEffectCell,
        UserValueHeader,
        EditUserValueColumn,
        UserValueCell,
        /// <summary>Used by GridControl, which opens no menu for an area whose menu type is Empty.</summary>
        Undefined = Empty
    }
}
