/*
 * Declares a comparer for portfolio monitor cells that holds the current sorting data. It offers
 * one CompareCells overload for each concrete cell kind. Each overload takes the typed cell first
 * and any CellBase second, and returns an int ordering result.
 */
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells.TradingCells;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
    internal interface ICellComparisonManager
    {
        SortingData SortingData { get; set; }

        int CompareCells(ConditionCell cell1, CellBase cell2);
        /// <summary>
        /// Both the value cell and trading control cell overloads require T to be comparable and
        /// equatable to itself.
        /// </summary>
        int CompareCells<T>(ValueCell<T> cell1, CellBase cell2) where T : System.IComparable<T>, System.IEquatable<T>;
        int CompareCells(OutputCell cell1, CellBase cell2);
        int CompareCells<T>(TradingControlCell<T> cell1, CellBase cell2) where T : System.IComparable<T>, System.IEquatable<T>;

        int CompareCells(SymbolCell cell1, CellBase cell2);
        int CompareCells(EmptyCell cell1, CellBase cell2);
        int CompareCells(UserValueCell cell1, CellBase cell2);
    }
}
