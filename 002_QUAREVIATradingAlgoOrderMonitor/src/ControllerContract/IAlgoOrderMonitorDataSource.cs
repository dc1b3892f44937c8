/*
 * Read-side contract for the grid. It exposes the DataTable of cell objects, the column and row
 * descriptions, cell access by row and column index, and checks for TCA chart support and for the
 * collapse/expand column.
 */
using System.Collections.Generic;
using System.Data;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain;

namespace QUAREVIA.Trading.AlgoOrderMonitor.ControllerContract
{
    public interface IAlgoOrderMonitorDataSource
    {
        DataTable DataTable { get; }
        IEnumerable<IAlgoOrderMonitorColumn> Columns { get; }
        IEnumerable<IAlgoOrderMonitorRow> Rows { get; }
        IAlgoOrderMonitorCell GetCell(int rowIndex, int columnIndex);
        bool IsTcaColumnConvertableToChart(int columnIndex);
        bool HasTcaColumnConvertableToChart();
        bool IsCollapseExpandColumn(int columnIndex);
    }
}
