using System.Collections.Generic;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.View
{
    /// <summary>
    /// Invoked by the vertical drag part when a drag operation for one or more rows ends.
    /// </summary>
    public sealed class RowsDragDropInfo
    {
        /// <summary>
        /// The dragged rows.
        /// </summary>
        public readonly IEnumerable<IVirtualTableRowUI> Rows;

        /// <summary>
        /// The new parent row for the dragged rows.
        /// </summary>
        public readonly IVirtualTableRowUI NewParentRow;

        /// <summary>
        /// The index of the new first child row of the parent.
        /// </summary>
        public readonly int NewFirstNodeIndex;

        /// <summary>
        /// Nothing is checked: rows and parent may be null, and the index is stored as given.
        /// NewFirstNodeIndex is the child position under NewParentRow where the first dragged row
        /// lands.
        /// </summary>
        public RowsDragDropInfo(IEnumerable<IVirtualTableRowUI> rows, IVirtualTableRowUI newParentRow, int newFirstNodeIndex)
        {
            Rows = rows;
            NewParentRow = newParentRow;
            NewFirstNodeIndex = newFirstNodeIndex;
        }
    }
}
