/*
 * Orders the cells of one column in a grid whose rows may have a parent row, keeping each child
 * directly under its parent. Top-level rows and siblings are compared by value. A parent and its
 * own child get a fixed order. Unrelated rows are compared by the values in their parent rows,
 * with the data source row index breaking ties. SetSortingDirection must be kept current, because
 * the fixed parent and child result depends on it.
 */
using QUAREVIA.Trading.AlgoOrderMonitor.Domain;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Controller
{
    internal sealed class AlgoOrderMonitorCellComparisonManager
    {
        private AlgoOrderMonitorDataSource _dataSource;
        private SortingDirection _sortingDirection;

        public AlgoOrderMonitorCellComparisonManager(AlgoOrderMonitorDataSource dataSource)
        {
            _dataSource = dataSource;
        }

        public void SetSortingDirection(SortingDirection sortingDirection)
        {
            _sortingDirection = sortingDirection;
        }

        public int Compare<T>(AlgoOrderMonitorCellBase<T> cell1, AlgoOrderMonitorCellBase<T> cell2)
        {
            // Two top-level rows compare by value, then by data-source row index; for example,
            // equal values at indices 2 and 7 give -1, which keeps the source order.
            if (cell1.Row.ParentRow == null && cell2.Row.ParentRow == null)
            {
                var topLevelResult = cell1.Compare(cell2);
                return topLevelResult != 0 ? topLevelResult : _dataSource.GetRowIndex(cell1.Row).CompareTo(_dataSource.GetRowIndex(cell2.Row));
            }

            // A parent precedes its own child; the fixed result is negated under Descending so
            // that a caller reversing comparisons still puts the parent first.
            if (cell1.Row.ParentRow == null && ReferenceEquals(cell1.Row, cell2.Row.ParentRow))
            {
                return invertResultIfDescendingSortDireciton(-1);
            }

            if (cell2.Row.ParentRow == null && ReferenceEquals(cell1.Row.ParentRow, cell2.Row))
            {
                return invertResultIfDescendingSortDireciton(1);
            }

            // Siblings compare by value alone, with no index tie-break and no inversion.
            if (cell2.Row.ParentRow != null && ReferenceEquals(cell1.Row.ParentRow, cell2.Row.ParentRow))
            {
                return cell1.Compare(cell2);
            }

            // Any other pair compares the cells of the two parent rows; a top-level cell stands
            // for itself, and ties fall back to the parents' row indices.
            var parentCell1 = getParentCell(cell1);
            var parentCell2 = getParentCell(cell2);
            var comparisonResult = parentCell1.Compare(parentCell2);
            if (comparisonResult == 0)
            {
                var index1 = _dataSource.GetRowIndex(parentCell1.Row);
                var index2 = _dataSource.GetRowIndex(parentCell2.Row);

                return index1.CompareTo(index2);
            }

            return comparisonResult;
        }

        private AlgoOrderMonitorCellBase<T> getParentCell<T>(AlgoOrderMonitorCellBase<T> cell)
        {
            var parentRow = (AlgoOrderMonitorRow)cell.Row.ParentRow;
            // Looks up the cell in the same column of the parent row, one level up only.
            return cell.Row.ParentRow == null ? cell : (AlgoOrderMonitorCellBase<T>)_dataSource.GetCell(parentRow, cell.Column);
        }

        private int invertResultIfDescendingSortDireciton(int comparisonResult)
        {
            return _sortingDirection == SortingDirection.Descending ? -comparisonResult : comparisonResult;
        }
    }
}
