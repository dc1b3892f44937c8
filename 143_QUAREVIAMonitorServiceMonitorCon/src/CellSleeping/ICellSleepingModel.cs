/*
 * Selects column or row indices by CellGroupStateFlags and returns a CellStateFilterResult. Each
 * pair of overloads either scans every index or only the indices passed in.
 */
using System.Collections.Generic;
using QUAREVIA.Monitor.Service.MonitorController.CellSleeping;

namespace QUAREVIA.Monitor.Service.MonitorController.CellSleeping
{
    internal interface ICellSleepingModel
    {
        CellStateFilterResult FilterColumns(CellGroupStateFlags stateFlags);
        CellStateFilterResult FilterRows(CellGroupStateFlags stateFlags);
        CellStateFilterResult FilterColumns(CellGroupStateFlags stateFlags, IEnumerable<int> columns);
        CellStateFilterResult FilterRows(CellGroupStateFlags stateFlags, IEnumerable<int> rows);
    }
}
