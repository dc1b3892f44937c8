/*
 * Keeps a DataTable of cell objects in step with the order supervisor. The lists _rows and
 * _columns mirror the table's rows and columns index for index, so one (rowIndex, columnIndex)
 * pair finds the same row, column and cell everywhere. Synchronize builds and prunes everything:
 * parent order rows, each followed by its child rows; a special collapse/expand column plus one
 * column per order entity; and a subscribed cell in every empty data slot. Refresh then asks each
 * cell to refresh and gathers whether any data request is still pending. Cells are unsubscribed
 * when their row or column is removed and on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Trading.AlgoOrderMonitor.ControllerContract;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception;
using QUAREVIA.Trading.AlgoOrderMonitor.ModelContract;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Controller
{
    internal sealed class AlgoOrderMonitorDataSource : IAlgoOrderMonitorDataSource, IDisposable
    {
        #region Constructors

        /// <summary>
        /// Only empty structures are created here, and nothing is filled until the first
        /// Synchronize. The comparison manager receives this instance and is later handed to every
        /// cell that createCell builds.
        /// </summary>
        public AlgoOrderMonitorDataSource(IOrderSupervisor orderSupervisor, Market.Service.ColumnManagerContract.IOrderEntityMetadataProvider orderEntityMetadataProvider)
        {
            _orderSupervisor = orderSupervisor;
            _orderEntityMetadataProvider = orderEntityMetadataProvider;
            _dataTable = new DataTable();
            _columns = new List<AlgoOrderMonitorColumn>();
            _rows = new List<AlgoOrderMonitorRow>();
            _cellComparisonManager = new AlgoOrderMonitorCellComparisonManager(this);
        }

        #endregion

        #region Properties

        public DataTable DataTable
        {
            get { return _dataTable; }
        }

        public IEnumerable<IAlgoOrderMonitorColumn> Columns
        {
            get { return _columns; }
        }

        public IEnumerable<IAlgoOrderMonitorRow> Rows
        {
            get { return _rows; }
        }

        #endregion

        #region Methods

        public IAlgoOrderMonitorCell GetCell(int rowIndex, int columnIndex)
        {
            // A new table slot holds DBNull until addMissingCells fills it, so the cast throws for
            // a slot that Synchronize has not filled yet.
            return (IAlgoOrderMonitorCell)_dataTable.Rows[rowIndex][columnIndex];
        }

        /// <summary>
        /// The collapse/expand column is never chartable. For other columns, the entity type id
        /// picks the branch: static types are answered by the supervisor's TCA check, and dynamic
        /// types by the metadata provider.
        /// </summary>
        public bool IsTcaColumnConvertableToChart(int columnIndex)
        {
            if (IsCollapseExpandColumn(columnIndex))
            {
                return false;
            }
            var column = _columns[columnIndex];
            var columnTypeId = _orderSupervisor.GetOrderEntityTypeId(column.OrderEntityId);
            // Static columns
            if (columnTypeId.GetColumnKey<Market.Service.ColumnManagerContract.Column.OrderEntityType>().IsStatic)
            {
                return _orderSupervisor.IsTcaOrderEntityType(column.OrderEntityId);
            }
            // Dynamic columns
            if (!_orderEntityMetadataProvider.OrderEntityData.ContainsKey(columnTypeId))
            {
                // When there is no metadata entry for this type id, no metric type can be looked
                // up, so the column is treated as not chartable.
                return false;
            }
            // Only the Absolute and Percentage metric types count as chartable; every other metric
            // type returns false.
            var tcaMetricType = _orderEntityMetadataProvider.GetTcaMetricType(columnTypeId);
            return tcaMetricType == Market.Service.OrdPosTrkAdapterContract.TcaMetricType.Absolute ||
                   tcaMetricType == Market.Service.OrdPosTrkAdapterContract.TcaMetricType.Percentage;
        }

        public bool HasTcaColumnConvertableToChart()
        {
            // Stops at the first chartable column. A data source with no columns, for example
            // before Synchronize, returns false.
            for (int i = 0; i < _columns.Count; i++)
            {
                if (IsTcaColumnConvertableToChart(i))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsCollapseExpandColumn(int columnIndex)
        {
            // The special column is found by its fixed id, not by position, so it is still
            // recognised after other columns are removed.
            return _columns[columnIndex].OrderEntityId == COLLAPSE_EXPAND_COLUMN_ID;
        }

        #endregion

        #region Public interface

        public void Dispose()
        {
            // Only the cells are unsubscribed. The table, rows and columns stay as they are.
            unsubscribeCells();
        }

        #endregion

        #region Public interface

        /// <summary>
        /// Recomputed on each Refresh. It starts from the supervisor's flag and is OR-ed with the
        /// flag of every refreshed cell, so it is true while any source is still loading.
        /// </summary>
        public bool HasDataRequestsInProgress { get; private set; }

        public void Refresh()
        {
            HasDataRequestsInProgress = _orderSupervisor.HasDataRequestsInProgress;
            for (int rowIndex = 0; rowIndex < _rows.Count; ++rowIndex)
            {
                for (int columnIndex = 0; columnIndex < _columns.Count; ++columnIndex)
                {
                    // The collapse/expand slot holds a placeholder that is not an order value, so
                    // it is not refreshed.
                    if (IsCollapseExpandColumn(columnIndex))
                    {
                        continue;
                    }
                    var cell = _dataTable.Rows[rowIndex][columnIndex] as AlgoOrderMonitorCellBase;
                    if (cell == null)
                    {
                        // A missing cell ends the whole refresh here. Later cells are not
                        // refreshed, and the progress flag reflects only the cells seen so far.
                        Log.Error("[AlgoOrderMonitorDataSource.Refresh] Cell cannot be null. rowIndex: {0}. columnIndex: {1}.", rowIndex, columnIndex);
                        return;
                    }
                    cell.Refresh();
                    HasDataRequestsInProgress |= cell.IsDataRequestInProgress;
                }
            }
        }

        /// <summary>
        /// The order of steps matters. Stale rows are removed first, while their cells still line
        /// up with the current columns. New child rows are then placed relative to their parent's
        /// current index. Columns change before cells, so addMissingCells fills every empty slot of
        /// the final grid.
        /// </summary>
        public void Synchronize()
        {
            removeRedundantRows();
            addMissingAndUpdateExistingRows();
            removeRedundantColumns();
            addMissingColumns();
            addMissingCells();
        }

        public OrderId GetOrderId(int rowIndex)
        {
            // The index must be within the synchronized rows, or the list indexer throws.
            return _rows[rowIndex].OrderId;
        }

        public OrderEntityId GetOrderEntityId(int columnIndex)
        {
            return _columns[columnIndex].OrderEntityId;
        }

        public void ChangeExpandCollapseState(IAlgoOrderMonitorRow row)
        {
            // Only parent rows have expand/collapse state.
            if (row.ParentRow != null)
            {
                return;
            }
            var algoOrderMonitorRow = (AlgoOrderMonitorRow)row;
            algoOrderMonitorRow.IsCollapsed = !algoOrderMonitorRow.IsCollapsed;
        }

        public IAlgoOrderMonitorCell GetCell(AlgoOrderMonitorRow row, AlgoOrderMonitorColumn column)
        {
            // Both lookups are by reference. A row or column that is not in the lists gives -1,
            // and the table access then throws.
            var rowIndex = _rows.IndexOf(row);
            var columnIndex = _columns.IndexOf(column);
            return (IAlgoOrderMonitorCell)_dataTable.Rows[rowIndex][columnIndex];
        }

        public int GetRowIndex(AlgoOrderMonitorRow row)
        {
            // Returns -1 when the row is not in the list.
            return _rows.IndexOf(row);
        }

        public void SetSortingDirection(SortingDirection sortingDirection)
        {
            // The direction is held by the shared comparison manager, so every cell built with
            // that manager sees the change.
            _cellComparisonManager.SetSortingDirection(sortingDirection);
        }

        #endregion

        #region Private methods

        #region Synchonization

        private void removeRedundantRows()
        {
            var orderIds = _orderSupervisor.GetParentOrderIds();
            // Iterates over a copy because removeRow changes _rows. Children are pruned before
            // their parent is considered, and the children of a parent that is itself removed are
            // removed with it.
            foreach (var row in new List<AlgoOrderMonitorRow>(_rows.Where(row => row.ParentRow == null)))
            {
                removeRedundantChildRows(row);
                if (orderIds.Contains(row.OrderId))
                {
                    continue;
                }
                // A parent is removed only after its children, so no remaining row points at a
                // removed parent.
                foreach (var childRow in new List<AlgoOrderMonitorRow>(_rows.Where(r => r.ParentRow == row)))
                {
                    removeRow(childRow);
                }
                removeRow(row);
            }
        }

        private void removeRedundantChildRows(AlgoOrderMonitorRow parentRow)
        {
            // This runs for every parent, including one about to be removed. Child rows are kept
            // only if the supervisor still lists them under this parent.
            var orderIds = _orderSupervisor.GetChildOrderIds(parentRow.OrderId);
            foreach (var row in new List<AlgoOrderMonitorRow>(_rows.Where(row => row.ParentRow == parentRow)))
            {
                if (orderIds.Contains(row.OrderId))
                {
                    continue;
                }
                removeRow(row);
            }
        }

        private void removeRow(AlgoOrderMonitorRow row)
        {
            // The row must be in _rows. Its cells are unsubscribed before the row is removed at
            // the same index from both the list and the table, which keeps the two aligned.
            var rowIndex = _rows.IndexOf(row);
            for (var columnIndex = 0; columnIndex < _dataTable.Columns.Count; columnIndex++)
            {
                unsubscribeCell(rowIndex, columnIndex);
            }
            _rows.RemoveAt(rowIndex);
            _dataTable.Rows.RemoveAt(rowIndex);
        }

        private void addMissingAndUpdateExistingRows()
        {
            foreach (var orderId in _orderSupervisor.GetParentOrderIds())
            {
                // Find compares against every row in _rows, child rows included.
                var row = _rows.Find(parentRow => parentRow.OrderId == orderId);
                var canHaveChildOrders = _orderSupervisor.CanHaveChildOrders(orderId);
                if (row == null)
                {
                    row = new AlgoOrderMonitorRow(orderId, null, canHaveChildOrders);
                    _rows.Add(row);
                    // The table row is appended in step with _rows, so index n in the list is also
                    // index n in the table.
                    _dataTable.Rows.Add(DataTable.NewRow());
                }
                else
                {
                    // Existing rows only get their child capability refreshed. Their IsCollapsed
                    // state is kept.
                    row.CanHaveChildRows = canHaveChildOrders;
                }
                addMissingChildRows(row);
            }
        }

        private void addMissingChildRows(AlgoOrderMonitorRow parentRow)
        {
            // The insertion point stays fixed just below the parent, so each new child pushes
            // earlier ones down. For a parent at index 3 with new children A then B, A goes to 4,
            // then B goes to 4 and A moves to 5.
            var index = GetRowIndex(parentRow) + 1;
            foreach (var orderId in _orderSupervisor.GetChildOrderIds(parentRow.OrderId))
            {
                // Skips an order id that already has a row anywhere in _rows, not only under this
                // parent.
                if (_rows.Exists(row => row.OrderId == orderId))
                {
                    continue;
                }
                var childRow = new AlgoOrderMonitorRow(orderId, parentRow, false);
                _rows.Insert(index, childRow);
                _dataTable.Rows.InsertAt(DataTable.NewRow(), index);
            }
        }

        private void removeRedundantColumns()
        {
            var orderEntityIds = _orderSupervisor.GetOrderEntityIds();
            foreach (var column in new List<AlgoOrderMonitorColumn>(_columns))
            {
                // The collapse/expand column is never removed, because the supervisor does not
                // report its id.
                if (orderEntityIds.Contains(column.OrderEntityId) || column.OrderEntityId == COLLAPSE_EXPAND_COLUMN_ID)
                {
                    continue;
                }
                // The index is looked up again for each column, because removals earlier in this
                // loop shift the positions.
                var columnIndex = _columns.IndexOf(column);
                for (var rowIndex = 0; rowIndex < _dataTable.Rows.Count; rowIndex++)
                {
                    unsubscribeCell(rowIndex, columnIndex);
                }
                _columns.RemoveAt(columnIndex);
                _dataTable.Columns.RemoveAt(columnIndex);
            }
        }

        private void addMissingColumns()
        {
            // New columns are collected here and added to the table with one AddRange after
            // _columns has been extended, so both end up in the same order. Each DataColumn holds
            // cell objects and is named by the column Key.
            var dataColumns = new List<DataColumn>();
            // If 'CollapseExpandColumn' doesn't exist - we add it. It's a special column, so it can't be created using '_orderSupervisor'.
            if (!_columns.Exists(col => col.OrderEntityId == COLLAPSE_EXPAND_COLUMN_ID))
            {
                const bool isSortable = false;
                var column = new AlgoOrderMonitorColumn(COLLAPSE_EXPAND_COLUMN_ID, string.Empty, string.Empty, OrderEntityDataType.String, isSortable);
                _columns.Add(column);
                dataColumns.Add(new DataColumn(column.Key, typeof(IAlgoOrderMonitorCell)));
            }
            foreach (var orderEntityId in _orderSupervisor.GetOrderEntityIds())
            {
                if (_columns.Exists(col => col.OrderEntityId == orderEntityId))
                {
                    continue;
                }
                // The captions, data type and sortability all come from the supervisor's
                // specification for this entity.
                var specification = _orderSupervisor.GetOrderEntityTypeSpecification(orderEntityId);
                var column = new AlgoOrderMonitorColumn(orderEntityId, specification.LongName, specification.ShortName, specification.OrderEntityDataType, specification.IsSortable);
                _columns.Add(column);
                dataColumns.Add(new DataColumn(column.Key, typeof(IAlgoOrderMonitorCell)));
            }
            DataTable.Columns.AddRange(dataColumns.ToArray());
        }

        private void addMissingCells()
        {
            for (var rowIndex = 0; rowIndex < _rows.Count; ++rowIndex)
            {
                var row = _rows[rowIndex];
                var dataRow = _dataTable.Rows[rowIndex];
                for (var columnIndex = 0; columnIndex < _columns.Count; ++columnIndex)
                {
                    if (IsCollapseExpandColumn(columnIndex))
                    {
                        // This slot gets an AlgoOrderMonitorEmptyCell unless it already holds a
                        // cell, and it is not subscribed here.
                        dataRow[columnIndex] = dataRow[columnIndex] as IAlgoOrderMonitorCell ?? new AlgoOrderMonitorEmptyCell();
                        continue;
                    }
                    var column = _columns[columnIndex];
                    var cell = dataRow[columnIndex] as AlgoOrderMonitorCellBase;
                    // Only empty slots get a new cell, so existing cells keep their subscriptions.
                    // A new cell is subscribed before it is stored.
                    if (cell == null)
                    {
                        cell = createCell(row, column);
                        cell.Subscribe();
                        dataRow[columnIndex] = cell;
                    }
                }
            }
        }

        private AlgoOrderMonitorCellBase createCell(AlgoOrderMonitorRow row, AlgoOrderMonitorColumn column)
        {
            // The column's data type picks the cell class and the value type. Plain types use
            // AlgoOrderMonitorCell<T>, the nullable types use AlgoOrderMonitorNullableCell<T> over
            // T?, and enumerations use AlgoOrderMonitorEnumCell over Enum. Any other data type
            // throws, and the exception leaves the Synchronize call in progress.
            switch (column.OrderEntityDataType)
            {
                case OrderEntityDataType.String:
                    return new AlgoOrderMonitorCell<string>(_orderSupervisor.GetOrderValueOutput<string>(row.OrderId, column.OrderEntityId), row, column, _cellComparisonManager);
                case OrderEntityDataType.Integer:
                    return new AlgoOrderMonitorCell<int>(_orderSupervisor.GetOrderValueOutput<int>(row.OrderId, column.OrderEntityId), row, column, _cellComparisonManager);
                case OrderEntityDataType.Decimal:
                    return new AlgoOrderMonitorCell<decimal>(_orderSupervisor.GetOrderValueOutput<decimal>(row.OrderId, column.OrderEntityId), row, column, _cellComparisonManager);
                case OrderEntityDataType.NullableDouble:
                    return new AlgoOrderMonitorNullableCell<double>(_orderSupervisor.GetOrderValueOutput<double?>(row.OrderId, column.OrderEntityId), row, column, _cellComparisonManager);
                case OrderEntityDataType.Enumeration:
                    return new AlgoOrderMonitorEnumCell(_orderSupervisor.GetOrderValueOutput<Enum>(row.OrderId, column.OrderEntityId), row, column, _cellComparisonManager);
                case OrderEntityDataType.DateTime:
                    return new AlgoOrderMonitorCell<DateTime>(_orderSupervisor.GetOrderValueOutput<DateTime>(row.OrderId, column.OrderEntityId), row, column, _cellComparisonManager);
                case OrderEntityDataType.NullableLong:
                    return new AlgoOrderMonitorNullableCell<long>(_orderSupervisor.GetOrderValueOutput<long?>(row.OrderId, column.OrderEntityId), row, column, _cellComparisonManager);
                case OrderEntityDataType.NullableBoolean:
                    return new AlgoOrderMonitorNullableCell<bool>(_orderSupervisor.GetOrderValueOutput<bool?>(row.OrderId, column.OrderEntityId), row, column, _cellComparisonManager);
                default:
                    throw ExceptionUtility.Create("Invalid entity data type: {0}.", column.OrderEntityDataType);
            }
        }

        #endregion

        private void unsubscribeCells()
        {
            // Walks every table slot. unsubscribeCell passes over slots that are empty or hold a
            // cell that is not currently subscribed.
            for (var rowIndex = 0; rowIndex < _dataTable.Rows.Count; ++rowIndex)
            {
                for (var columnIndex = 0; columnIndex < _columns.Count; ++columnIndex)
                {
                    unsubscribeCell(rowIndex, columnIndex);
                }
            }
        }

        private void unsubscribeCell(int rowIndex, int columnIndex)
        {
            // The as-cast makes empty slots and non-data placeholders null, so they are skipped.
            var cell = _dataTable.Rows[rowIndex][columnIndex] as AlgoOrderMonitorCellBase;
            if (cell != null && cell.IsSubscribed)
            {
                cell.Unsubscribe();
            }
        }

        #endregion

        #region Data declarations

        /// <summary>
        /// Fixed id that marks the collapse/expand column. It is compared by value wherever this
        /// column has to be found or kept.
        /// </summary>
        private static readonly OrderEntityId COLLAPSE_EXPAND_COLUMN_ID = new OrderEntityId(new Guid("E758D061-6243-42AB-87D2-216259B02868"));

        private readonly IOrderSupervisor _orderSupervisor;
        private readonly DataTable _dataTable;
        /// <summary>
        /// _columns and _rows are parallel to the table's columns and rows by index, and every add,
        /// insert and remove in this class changes both together.
        /// </summary>
        private readonly List<AlgoOrderMonitorColumn> _columns;
        private readonly List<AlgoOrderMonitorRow> _rows;
        private readonly AlgoOrderMonitorCellComparisonManager _cellComparisonManager;

        /// <summary>
        /// Used only for dynamic columns, where it supplies the metadata entry and the TCA metric
        /// type.
        /// </summary>
        private Market.Service.ColumnManagerContract.IOrderEntityMetadataProvider _orderEntityMetadataProvider;
        #endregion
    }
}
