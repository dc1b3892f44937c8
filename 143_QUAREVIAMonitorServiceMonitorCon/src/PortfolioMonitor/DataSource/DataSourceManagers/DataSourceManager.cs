/*
 * Keeps the user-value columns and cells of a PortfolioMonitorDataSource in step with the user
 * value entities that an IUserValueEntityManager reports. DataSourceUserValueColumnManager adds a
 * column for each entity that lacks one and removes columns whose entity is gone.
 * DataSourceUserValueCellManager then pairs each user-value column with each row and rewrites only
 * the cells whose value changed. Both classes work on the same data source, so a cell pass covers
 * the columns left by the column manager's latest add and remove passes.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells;
using QUAREVIA.Monitor.Service.ComponentsContract.Labels;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.DataSourceManagers
{
    internal sealed class DataSourceUserValueColumnManager
    {
        private readonly PortfolioMonitorDataSource _dataSource;
        private readonly IUserValueEntityManager _userValueEntityManager;

        public DataSourceUserValueColumnManager(PortfolioMonitorDataSource dataSource, IUserValueEntityManager userValueEntityManager)
        {
            _dataSource = dataSource.EnsureArgumentNotNull("dataSource");
            _userValueEntityManager = userValueEntityManager.EnsureArgumentNotNull("userValueEntityManager");
        }

        /// <summary>
        /// Collects the missing columns first and adds them in a single AddColumns call. A column
        /// counts as present when FindColumn, limited to the user-value filter, returns one with
        /// the same entity id. Each new column takes its specification from the entity manager.
        /// </summary>
        public void AddMissingColumns()
        {
            IEnumerable<UserValueEntityId> userValueEntityIds = _userValueEntityManager.GetUserValueEntities();
            var columnsToAdd = new List<PortfolioMonitorUserValueColumn>();
            foreach (UserValueEntityId userValueEntityId in userValueEntityIds)
            {
                PortfolioMonitorUserValueColumn existingColumn = _dataSource.FindColumn<PortfolioMonitorUserValueColumn>(ColumnTypeFilter.UserValueColumnFilter,
                    column => column.UserValueEntityId == userValueEntityId);
                if (null == existingColumn)
                {
                    columnsToAdd.Add(new PortfolioMonitorUserValueColumn(userValueEntityId, _userValueEntityManager.GetUserValueSpecification(userValueEntityId)));
                }
            }

            _dataSource.AddColumns(columnsToAdd);
        }

        /// <summary>
        /// Returns the removed columns so the caller can act on them; an empty result means every
        /// column still has an entity.
        /// </summary>
        public IEnumerable<IPortfolioMonitorColumn> RemoveLostColumns()
        {
            IList<IPortfolioMonitorColumn> removedColumns = new List<IPortfolioMonitorColumn>();
            // The columns are copied into a list before the loop because RemoveColumn changes the
            // data source while the loop runs.
            var columns = new List<IPortfolioMonitorColumn>(_dataSource.GetColumns(ColumnTypeFilter.UserValueColumnFilter));
            var userValueEntityIds = new List<UserValueEntityId>(_userValueEntityManager.GetUserValueEntities());
            foreach (var column in columns)
            {
                // The cast relies on the user-value filter yielding only
                // PortfolioMonitorUserValueColumn instances.
                var userValueColumn = (PortfolioMonitorUserValueColumn)column;
                if (!userValueEntityIds.Contains(userValueColumn.UserValueEntityId))
                {
                    removedColumns.Add(userValueColumn);
                    _dataSource.RemoveColumn(userValueColumn);
                }
            }
            return removedColumns;
        }
    }

    internal sealed class DataSourceUserValueCellManager
    {
        private readonly PortfolioMonitorDataSource _dataSource;
        private readonly IUserValueEntityManager _userValueEntityManager;
        private readonly CellComparisonManager _cellComparisonManager;

        public DataSourceUserValueCellManager(PortfolioMonitorDataSource dataSource, IUserValueEntityManager userValueEntityManager, CellComparisonManager cellComparisonManager)
        {
            _dataSource = dataSource.EnsureArgumentNotNull("dataSource");
            _userValueEntityManager = userValueEntityManager.EnsureArgumentNotNull("userValueEntityManager");
            _cellComparisonManager = cellComparisonManager.EnsureArgumentNotNull("cellComparisonManager");
        }

        /// <summary>
        /// Visits every pair of column and row, so the work is columns times rows; for 3 columns
        /// and 50 rows that is 150 lookups.
        /// </summary>
        public void UpdateCells()
        {
            var userValueColumns = _dataSource.GetColumns(ColumnTypeFilter.UserValueColumnFilter);
            var rows = _dataSource.Rows;

            foreach (PortfolioMonitorUserValueColumn column in userValueColumns)
            {
                foreach (PortfolioMonitorRow row in rows)
                {
                    updateCellState(row, column);
                }
            }
        }

        private void updateCellState(IPortfolioMonitorRow row, PortfolioMonitorUserValueColumn column)
        {
            // The value is looked up by symbol, by the row's distance from its parent and by the
            // column's entity, so sibling rows of one symbol can hold different values.
            string newUserValue = _userValueEntityManager.GetUserValue(row.SymbolId, row.GetDistance(), column.UserValueEntityId);
            CellBase cellData = _dataSource.GetCellData(row, column);
            // An EmptyCell is replaced even when its Text already matches, so a placeholder always
            // becomes a real cell.
            if (cellData.Text != newUserValue || cellData is EmptyCell)
            {
                CellBase newValue = createCell(column, row, newUserValue);
                _dataSource.SetCellData(column, row, newValue);
            }
        }

        private CellBase createCell(PortfolioMonitorUserValueColumn column, IPortfolioMonitorRow row, string userValue)
        {
            // Only the UserString type produces a cell; any other type goes to the Verify call
            // below.
            if (column.UserValueType == Market.Service.ColumnManagerContract.Column.UserValueType.UserString)
            {
                return new UserValueCell(column, row, userValue, _cellComparisonManager);
            }

            QUAREVIAUtils.Verify(false, "Unexpected user value type: {0}", column.UserValueType);
            return null;
        }
    }
}
