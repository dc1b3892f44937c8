/*
 * Keeps the data source's label columns in step with the labels known to the label controller.
 * UpdateColumns refreshes each column's label specification from the controller. AddMissingColumns
 * creates a column for each label id that has none and adds them together. RemoveLostColumns takes
 * out columns whose label id the controller no longer lists and returns them.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.LabelComponents;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.DataSourceManagers
{
	internal sealed class DataSourceLabelColumnManager
	{
		private readonly PortfolioMonitorDataSource _dataSource;
		private readonly ILabelController _labelController;

		public DataSourceLabelColumnManager(PortfolioMonitorDataSource dataSource, ILabelController labelController)
		{
			_dataSource = QUAREVIAUtils.EnsureArgumentNotNull(dataSource, "dataSource");
			_labelController = QUAREVIAUtils.EnsureArgumentNotNull(labelController, "labelController");
		}

		public void UpdateColumns()
		{
			foreach (PortfolioMonitorLabelColumn column in getLabelColumns())
			{
				// The foreach cast requires every column from the label filter to be a
				// PortfolioMonitorLabelColumn.
				column.LabelSpecification = _labelController.GetLabelSpecification(column.LabelId);
			}
		}

		public void AddMissingColumns()
		{
			IEnumerable<LabelId> labelIds = _labelController.GetLabelIds();
			var columnsToAdd = new List<PortfolioMonitorLabelColumn>();
			foreach (LabelId labelId in labelIds)
			{
				// The search covers only columns already in the data source, so an id listed twice
				// by the controller is queued twice.
				if (_dataSource.FindColumn(ColumnTypeFilter.LabelColumnFilter,
				                           delegate(PortfolioMonitorLabelColumn column) { return column.LabelId == labelId; }) ==
				    null)
				{
					LabelSpecification labelSpecification = _labelController.GetLabelSpecification(labelId);
					columnsToAdd.Add(new PortfolioMonitorLabelColumn(labelId, labelSpecification));
				}
			}

			_dataSource.AddColumns(columnsToAdd);
		}

		public IEnumerable<IPortfolioMonitorColumn> RemoveLostColumns()
		{
			IList<IPortfolioMonitorColumn> columnsToRemove = new List<IPortfolioMonitorColumn>();
			// Ids are copied into a list for Contains; the columns are copied so that removal
			// inside the loop walks a fixed snapshot.
			var labelIds = new List<LabelId>(_labelController.GetLabelIds());
			foreach (PortfolioMonitorLabelColumn column in new List<IPortfolioMonitorColumn>(getLabelColumns()))
			{
				if (!labelIds.Contains(column.LabelId))
				{
					columnsToRemove.Add(column);
					_dataSource.RemoveColumn(column);
				}
			}

			return columnsToRemove;
		}

		private IEnumerable<IPortfolioMonitorColumn> getLabelColumns()
		{
			return _dataSource.GetColumns(ColumnTypeFilter.LabelColumnFilter);
		}
	}
}
