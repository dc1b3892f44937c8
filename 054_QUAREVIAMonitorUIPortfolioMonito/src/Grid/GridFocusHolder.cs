/*
 * Keeps the grid's focused row across data-source changes. PersistFocusData records the focused
 * row, its parent and a fallback parent. RestoreFocusData moves focus to the first of these that
 * the data source still contains, or to the last row. Calls are expected in pairs: a counter
 * tracks nesting, and each persist overwrites the recorded rows, so the most recent persist is the
 * one that applies.
 */
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using DevExpress.XtraGrid.Views.Grid;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
    internal sealed class GridFocusHolder
    {
        private readonly GridControl _gridControl;
        private readonly IPortfolioMonitorDataSource _dataSource;

        private IPortfolioMonitorRow _focusedRow;
        private IPortfolioMonitorRow _focusedRowParent;
        private IPortfolioMonitorRow _parentRowToFocus;
        /// <summary>
        /// Number of persist calls not yet matched by a restore; a restore when the count is zero
        /// is logged and ignored.
        /// </summary>
        private int _persistFocusDataCount;

        public GridFocusHolder(GridControl gridControl, IPortfolioMonitorDataSource dataSource)
        {
            _gridControl = gridControl;
            _dataSource = dataSource;
        }

        public void PersistFocusData()
        {
            _persistFocusDataCount++;
            persistFocusData();
        }

        public void RestoreFocusData()
        {
            if (_persistFocusDataCount == 0)
            {
                Log.Error("[GridFocusHolder.RestoreFocusData] Persist\\Restore focus data call mismatch.");
                return;
            }

            _persistFocusDataCount--;
            restoreFocusData();
        }

        private void focusRow(IPortfolioMonitorRow row)
        {
            var handle = _gridControl.GetRowHandle(row);
            if (!handle.HasValue)
            {
                return;
            }
            _gridControl.View.FocusedRowHandle = handle.Value;
        }

        private void persistFocusData()
        {
            resetFocusData();

            var row = _gridControl.GetDataSourceRow(_gridControl.View.FocusedRowHandle);
            if (row == null)
            {
                return;
            }

            _focusedRow = row;
            // A top-level row acts as its own parent. This field must be set before the search
            // below, which compares against it.
            _focusedRowParent = row.ParentRow ?? row;
            _parentRowToFocus = findNextNotSelectedParentRow(_gridControl.View.FocusedRowHandle);
        }

        /// <summary>
        /// Scans the handles after rowHandle for the first row whose parent differs from the
        /// focused row's parent and is not selected. For example, with the focused row a child of P
        /// at handle 3, handles 4 and 5 also children of P, 6 a selected parent Q and 7 a parent R,
        /// the result is R. A handle with no data-source row stops the search with null.
        /// </summary>
        private IPortfolioMonitorRow findNextNotSelectedParentRow(int rowHandle)
        {
            var selectedRows = _gridControl.GetSelectedParentRows();
            while (_gridControl.View.IsValidRowHandle(++rowHandle))
            {
                var nextRow = _gridControl.GetDataSourceRow(rowHandle);
                if (nextRow == null)
                {
                    return null;
                }

                var nextRowParent = nextRow.ParentRow ?? nextRow;
                if (!ReferenceEquals(nextRowParent, _focusedRowParent) && !selectedRows.Contains(nextRowParent))
                {
                    return nextRowParent;
                }
            }

            return null;
        }

        private void restoreFocusData()
        {
            // If the focused row still exists, the grid's current focus is left as it is.
            if (_focusedRow != null && _dataSource.Rows.Contains(_focusedRow))
            {
                return;
            }
            if (_focusedRowParent != null && _dataSource.Rows.Contains(_focusedRowParent))
            {
                focusRow(_focusedRowParent);
                return;
            }
            if (_parentRowToFocus != null && _dataSource.Rows.Contains(_parentRowToFocus))
            {
                focusRow(_parentRowToFocus);
                return;
            }
            _gridControl.View.MoveLast();
        }

        private void resetFocusData()
        {
            _focusedRow = null;
            _focusedRowParent = null;
            _parentRowToFocus = null;
        }
    }
}
