/*
 * Presents the controller's column list as editable storage for the column dialog. Reads go
 * straight to the controller, and additions pass only the type ids. The controller's
 * ColumnsChanged is raised again with this storage as sender until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Trading.AlgoOrderMonitor.Controller;

namespace QUAREVIA.Trading.AlgoOrderMonitor.OBVONIA.ApplicationWrapper
{
	public class AlgoOrderMonitorColumnStorage : IEditableColumnStorage
	{
		private readonly AlgoOrderMonitorController _controller;

		public AlgoOrderMonitorColumnStorage(AlgoOrderMonitorController controller)
		{
			_controller = controller;
			subscribe();

		}
		/// <summary>
		/// AlgoOrderMonitorAx sets this to the long view title whenever the title changes.
		/// </summary>
		public string Name { get; set; }
		public IEnumerable<ColumnData> Columns => _controller.GetColumns();
		public event EventHandler<EventArgs> ColumnsChanged;
		public void AddColumns(IEnumerable<ColumnData> columns)
		{
			if (columns == null)
			{
				return;
			}

			_controller.AddColumns(columns.Select(column => column.TypeId));
		}
		/// <summary>
		/// True only when no current column has this type id, so duplicates are refused; with no
		/// columns at all it returns true.
		/// </summary>
		public bool CanAddColumn(ColumnTypeId columnTypeId)
		{
			return _controller.GetColumns().All(columnData => columnData.TypeId != columnTypeId);
		}
		public void Dispose()
		{
			unsubscribe();
		}
		private void subscribe()
		{
			if (_controller != null)
			{
				_controller.ColumnsChanged += onColumnsChanged;
			}
		}
		private void unsubscribe()
		{
			if (_controller != null)
			{
				_controller.ColumnsChanged -= onColumnsChanged;
			}
		}
		private void onColumnsChanged(object sender, EventArgs e)
		{
			raiseColumnsChanged();
		}
		private void raiseColumnsChanged()
		{
			ColumnsChanged.InvokeEventHandler(this, EventArgs.Empty);
		}
	}
}
