/*
 * Declares a virtual table column that can be enumerated and indexed by position over its cells.
 * It is tied to one chart through its specification and id, and exposes a UI-facing view and its
 * own index.
 */
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.VirtualTable
{
    internal interface IVirtualTableColumn : IEnumerable<IVirtualTableCell>
    {
        IVirtualTableColumnUI ColumnAsUI { get; }

        IChartSpecification ChartSpecification { get; }
        ChartId ChartId { get; }

        IVirtualTableCell this[int index] { get; }
        int Index { get; }
    }
}
