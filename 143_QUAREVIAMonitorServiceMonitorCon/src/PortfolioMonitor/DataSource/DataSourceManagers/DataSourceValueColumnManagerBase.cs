using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.DataSourceManagers
{
	/// <summary>A base class for portfolio monitor data source's managers used to add/remove value columns.</summary>
	/// <remarks>
	///   <para>A child class must override the ColumnsIds property which returns the IDs of those columns
	///     which the manager is to manage.</para>
	/// </remarks>
	internal abstract class DataSourceValueColumnManagerBase<T>
	{
		/// <summary>Constructs an instance of the base class.</summary>
		protected DataSourceValueColumnManagerBase(PortfolioMonitorDataSource dataSource, ColumnTypeFilter columnsFilter)
		{
			_dataSource = dataSource.EnsureArgumentNotNull("dataSource");
			ColumnsFilter = columnsFilter.EnsureArgumentNotNull("columnsFilter");
		}

		protected ColumnTypeFilter ColumnsFilter { get; private set; }

		/// <summary>Adds columns which should be in the data source but are missing.</summary>
		public void AddMissingColumns()
		{
			// ColumnsIds is read once per call, so a derived property that builds its list on each
			// access is evaluated only once here.
			IEnumerable<T> columnsIds = ColumnsIds;
			var columnsToAdd = new List<IPortfolioMonitorColumn>();
			foreach (T columnId in columnsIds)
			{
				// A column counts as present when any column passing the filter has an equal ID,
				// so duplicate IDs in ColumnsIds give at most one new column each.
				IPortfolioMonitorColumn existingColumn =
					_dataSource.FindColumn<IPortfolioMonitorColumn>(ColumnsFilter, column => GetColumnId(column).Equals(columnId));
				if (existingColumn == null)
					columnsToAdd.Add(CreateColumn(columnId));
			}
			
			// All missing columns are added in one call after the scan; with nothing missing, an
			// empty list is passed.
			_dataSource.AddColumns(columnsToAdd);
		}

		/// <summary>Removes those columns which should not be in data source but are present.</summary>
		public IEnumerable<IPortfolioMonitorColumn> RemoveLostColumns()
		{
			IList<IPortfolioMonitorColumn> removedColumns = new List<IPortfolioMonitorColumn>();
			// The IDs are copied so that Contains can be called once per existing column against a
			// single snapshot.
			var columnsIds = new List<T>(ColumnsIds);
			// The columns are copied before the loop because RemoveColumn changes the data source
			// while it is being iterated.
			var existingColumns = new List<IPortfolioMonitorColumn>(_dataSource.GetColumns(ColumnsFilter));
			foreach (IPortfolioMonitorColumn column in existingColumns)
			{
				if (!columnsIds.Contains(GetColumnId(column)))
				{
					removedColumns.Add(column);
					_dataSource.RemoveColumn(column);
				}
			}
			// The removed columns are handed back so the caller can act on them after they leave
			// the data source.
			return removedColumns;
		}

		protected abstract T GetColumnId(IPortfolioMonitorColumn column);
		protected abstract IPortfolioMonitorColumn CreateColumn(T id);
		protected abstract IEnumerable<T> ColumnsIds { get; }

		readonly PortfolioMonitorDataSource _dataSource;
	}
}
