// Stand-in for Syncfusion.Windows.Forms.Grid.GridCurrentCell (Syncfusion.Grid.Windows): the cell
// that has the grid's focus. Moving it raises CurrentCellMoving, activating it CurrentCellActivating;
// either can be cancelled.

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// The current cell of a grid.
    /// </summary>
    public sealed class GridCurrentCell
    {
        private readonly GridDataBoundGrid _grid;

        internal GridCurrentCell(GridDataBoundGrid grid)
        {
            _grid = grid;
            RowIndex = -1;
            ColIndex = -1;
        }

        /// <summary>
        /// The row of the current cell; -1 when there is none.
        /// </summary>
        public int RowIndex { get; private set; }

        internal int ColIndex { get; private set; }

        internal bool IsActive { get; private set; }

        /// <summary>
        /// Makes the current cell inactive; it keeps its position.
        /// </summary>
        /// <param name="discardChanges">Whether edits are dropped; this replacement has no editing.</param>
        public void Deactivate(bool discardChanges)
        {
            IsActive = false;
            _grid.Invalidate();
        }

        /// <summary>
        /// Moves the current cell to <paramref name="rowIndex"/>, <paramref name="colIndex"/>, activates
        /// it and selects its row.
        /// </summary>
        public void MoveTo(int rowIndex, int colIndex)
        {
            Move(rowIndex, colIndex, true);
        }

        /// <summary>
        /// Activates the current cell again after Deactivate.
        /// </summary>
        public void Reactivate()
        {
            if (!IsActive && RowIndex >= 0)
                IsActive = _grid.RaiseCurrentCellActivating(RowIndex);
            _grid.Invalidate();
        }

        /// <summary>
        /// Moves and activates the cell; false when a handler cancels the move.
        /// </summary>
        internal bool Move(int rowIndex, int colIndex, bool selectRow)
        {
            if (!_grid.RaiseCurrentCellMoving(rowIndex))
                return false;
            RowIndex = rowIndex;
            ColIndex = colIndex;
            IsActive = _grid.RaiseCurrentCellActivating(rowIndex);
            _grid.OnCurrentCellMoved(rowIndex, selectRow);
            return true;
        }
    }
}
