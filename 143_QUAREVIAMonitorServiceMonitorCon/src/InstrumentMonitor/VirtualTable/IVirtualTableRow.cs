/*
 * Declares a virtual table row that enumerates and indexes its cells and carries indicator data,
 * collapse state and visibility state. Rows form a tree through an optional parent row and a set
 * of child rows.
 */
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using System;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.VirtualTable
{
    /// <summary>
    /// Rows are compared for equality against other rows, and the nullable type argument lets null
    /// be passed.
    /// </summary>
    internal interface IVirtualTableRow : IEnumerable<IVirtualTableCell>, IEquatable<IVirtualTableRow?>
    {
        IVirtualTableRowUI RowAsUI { get; }

        bool IsCollapsed { get; }
        IndicatorData Indicator { get; }

        int Index { get; }
        bool IsVisible { get; }
        /// <summary>
        /// Unlike IsVisible, indicator visibility can also be set from outside the row.
        /// </summary>
        bool IsIndicatorVisible { get; set; }

        IVirtualTableRow? ParentRow { get; }

        IVirtualTableCell this[int index] { get; }

        int ChildRowsCount { get; }
        IEnumerable<IVirtualTableRow> ChildRows { get; }
        /// <summary>
        /// Gives the position of the given row among this row's child rows.
        /// </summary>
        int GetChildIndex(IVirtualTableRow child);
    }
}
