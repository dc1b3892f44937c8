/*
 * Answers the filter questions for the instrument monitor by reading row and column UI objects
 * from a virtual table and asking the control which are on screen. The overloads without an index
 * list test every index from 0 to the table's count minus one. Columns match only All or an
 * on-screen Visible request. Rows match on a mix of their own visibility, IsCondition, and whether
 * their parent row is both on screen and collapsed. FilterItems from the base performs the split.
 */
#region

using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorController.CellSleeping;
using QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.VirtualTable;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.View;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;

#endregion

namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.CellSleeping{
    internal sealed class InstrumentMonitorCellSleepingModel :
        CellSleepingModelBase<IInstrumentMonitorControl>{
        #region fields

        private readonly IVirtualTable _virtualTable;

        #endregion

        #region Constructors

        public InstrumentMonitorCellSleepingModel(IInstrumentMonitorControl control, IVirtualTable virtualTable)
            : base(control){
            _virtualTable = QUAREVIAUtils.EnsureArgumentNotNull(virtualTable, "virtualTable");
        }

        #endregion

        #region ICellSleepingModel Members

        public override CellStateFilterResult FilterColumns(CellGroupStateFlags stateFlags){
            // ColumnsCount 4 yields indices 0 to 3.
            List<int> columns = new List<int>(_virtualTable.ColumnsCount);
            for (int i = 0; i < _virtualTable.ColumnsCount; i++){
                columns.Add(i);
            }

            return FilterColumns(stateFlags, columns);
        }

        public override CellStateFilterResult FilterRows(CellGroupStateFlags stateFlags){
            // RowsCount 3 yields indices 0 to 2.
            List<int> rows = new List<int>(_virtualTable.RowsCount);
            for (int i = 0; i < _virtualTable.RowsCount; i++){
                rows.Add(i);
            }

            return FilterRows(stateFlags, rows);
        }

        public override CellStateFilterResult FilterColumns(CellGroupStateFlags stateFlags,
            IEnumerable<int> columns){
            return FilterItems(
                doesColumnMatchFilter, columns, stateFlags);
        }

        public override CellStateFilterResult FilterRows(CellGroupStateFlags stateFlags,
            IEnumerable<int> rows){
            return FilterItems(
                doesRowMatchFilter, rows, stateFlags);
        }

        #endregion

        #region Methods

        private bool doesColumnMatchFilter(CellGroupStateFlags stateFlags, int columnIndex){
            IVirtualTableColumnUI column = _virtualTable.GetColumn(columnIndex).ColumnAsUI;

            // Since && binds tighter than ||, All matches any column, Visible needs the column on
            // screen, and any other flag yields false for columns.
            return stateFlags.ContainsAll(CellGroupStateFlags.All) ||
                   stateFlags.ContainsAll(CellGroupStateFlags.Visible) && Control.IsColumnVisibleOnScreen(column);
        }

        private bool doesRowMatchFilter(CellGroupStateFlags stateFlags, int rowIndex){
            IVirtualTableRowUI row = _virtualTable.GetRow(rowIndex).RowAsUI;
            // Visibility is read even when All would match on its own.
            bool rowVisible = Control.IsRowVisibleOnScreen(row);

            bool parentRowVisibleAndColapsed = false;
            if (row.ParentRow != null){
                // The parent's UI object is fetched through the table by its Index so the control
                // can test its visibility; a row without a parent never matches the
                // collapsed-group cases.
                IVirtualTableRowUI parentRow = _virtualTable.GetRow(row.ParentRow.Index).RowAsUI;
                parentRowVisibleAndColapsed = Control.IsRowVisibleOnScreen(parentRow) && row.ParentRow.IsCollapsed;
            }

            // Any one clause is enough. The header clauses need the row on screen and IsCondition;
            // the collapsed-group draw clause needs a visible collapsed parent and IsCondition,
            // while its tooltip clause drops the IsCondition check.
            if (stateFlags.ContainsAll(CellGroupStateFlags.All) ||
                stateFlags.ContainsAll(CellGroupStateFlags.Visible) && rowVisible ||
                stateFlags.ContainsAll(CellGroupStateFlags.UsedToDrawHeader) && rowVisible &&
                row.IsCondition ||
                stateFlags.ContainsAll(CellGroupStateFlags.UsedInTooltipOfHeader) && rowVisible &&
                row.IsCondition ||
                stateFlags.ContainsAll(CellGroupStateFlags.UsedToDrawCollapsedCellGroup) && parentRowVisibleAndColapsed && row.IsCondition||
                stateFlags.ContainsAll(CellGroupStateFlags.UsedInTooltipOfCollapsedCellGroup) && parentRowVisibleAndColapsed){
                return true;
            }

            // The last case has the same test as the collapsed-group draw clause, but for the
            // UsedInTooltipOfHeaderOfCollapsedCellGroup flag.
            return stateFlags.ContainsAll(CellGroupStateFlags.UsedInTooltipOfHeaderOfCollapsedCellGroup) &&
                   parentRowVisibleAndColapsed && row.IsCondition;
        }
        #endregion
    }
}
