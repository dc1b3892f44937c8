/*
 * Keeps the monitor's label cells in step with the label controller, as an override of the hooks
 * of DataSourceValueCellManager. Each label column's output type picks a cell class and a value
 * type. The value comes from the subscribable output that the label controller gives for the row's
 * symbol and the column's label id. Only parent rows get label cells. A column is enabled only
 * while the controller reports its label as enabled.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.LabelComponents;
using QUAREVIA.Market.Service.LabelComponents.GroupedTradeVolume;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.NotificationStates;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.DataSourceManagers
{
	/// <summary>
	///   <para>Provides operations with the portfolio monitor's label cells.</para>
	/// </summary>
	internal sealed class DataSourceLabelCellManager : DataSourceValueCellManager<PortfolioMonitorLabelColumn>
	{
		/// <summary>Constructs an instance of the manager.</summary>
		public DataSourceLabelCellManager(PortfolioMonitorDataSource dataSource, ILabelController labelController,
		                                  CellComparisonManager cellComparisonManager,
		                                  NotificationsManagerBase<IPortfolioMonitorCell, TradeStatusNotificationState> tradeStatusNotificationManager)
			: base(dataSource, cellComparisonManager)
		{
			_labelController = labelController.EnsureArgumentNotNull("labelController");
			// This manager is handed only to GroupedTradeVolumeCell instances, in CreateCell.
			_tradeStatusNotificationManager = tradeStatusNotificationManager.EnsureArgumentNotNull("tradeStatusNotificationManager");
		}

		protected override IEnumerable<IPortfolioMonitorColumn> GetColumns()
		{
			return DataSource.GetColumns(ColumnTypeFilter.LabelColumnFilter);
		}

		protected override void UpdateCell(PortfolioMonitorLabelColumn column, IPortfolioMonitorRow row)
		{
			// Picks the cell class and value type pair for the label type, for example Int32 gives
			// IntegerLabelCell with int. The pairs must match those in CreateCell so that cells
			// and their outputs agree in type.
			switch (column.LabelSpecification.Type)
			{
				case LabelOutputType.Int32:
					UpdateCellState<IntegerLabelCell, int>(column, row);
					break;
				case LabelOutputType.Boolean:
					UpdateCellState<LabelCell<bool>, bool>(column, row);
					break;
				case LabelOutputType.Double:
					UpdateCellState<DoubleLabelCell, Double>(column, row);
					break;
				case LabelOutputType.String:
					UpdateCellState<StringLabelCell, string>(column, row);
					break;
				case LabelOutputType.DateTime:
					UpdateCellState<LabelCell<DateTime>, DateTime>(column, row);
					break;
				case LabelOutputType.TimeSpan:
					UpdateCellState<LabelCell<TimeSpan>, TimeSpan>(column, row);
					break;
				case LabelOutputType.Decimal:
					UpdateCellState<DecimalLabelCell, decimal>(column, row);
					break;
				case LabelOutputType.Long:
					UpdateCellState<LongLabelCell, long>(column, row);
					break;
				case LabelOutputType.GroupedTradeVolume:
					UpdateCellState<GroupedTradeVolumeCell, GroupedTradeVolumeData>(column, row);
					break;
				// The enum's zero value is passed over silently here, while CreateCell has no such
				// case and sends it to its failing verification.
				case default(LabelOutputType):
					break;
				default:
					// Any label type not listed above fails verification with the type named in
					// the message.
					QUAREVIAUtils.Verify(false, "Invalid label data type: {0}.", column.LabelSpecification.Type);
					break;
			}
		}

		protected override object GetOutput<T>(PortfolioMonitorLabelColumn column, IPortfolioMonitorRow row)
		{
			return getOutput<T>(column, row);
		}

		/// <summary>
		/// Child rows, those with a non-null ParentRow, get no label cells from this manager.
		/// </summary>
		protected override IEnumerable<IPortfolioMonitorRow> GetRows()
		{
			// Returning just parent rows.
			return DataSource.FindAllRows(row => row.ParentRow == null);
		}

		protected override object GetCellOutput<TValue>(CellBase cell)
		{
			// The cast relies on the cell holding values of TValue, the type chosen for the
			// column's label type, so a mismatch between TValue and the cell fails here.
			var labelCell = cell.Cast<CellBase, LabelCell<TValue>>();
			return labelCell.SubscribableValueOutput;
		}

		protected override CellBase CreateCell(PortfolioMonitorLabelColumn column, IPortfolioMonitorRow row)
		{
			// Each branch fetches the output with the same value type that UpdateCell uses for
			// that label type.
			switch (column.LabelSpecification.Type)
			{
				case LabelOutputType.Int32:
					return new IntegerLabelCell(getOutput<int>(column, row), column, row, CellComparisonManager);
				case LabelOutputType.Boolean:
					return new LabelCell<bool>(getOutput<bool>(column, row), column, row, CellComparisonManager);
				case LabelOutputType.Double:
					return new DoubleLabelCell(getOutput<double>(column, row), column, row, CellComparisonManager);
				case LabelOutputType.String:
					return new StringLabelCell(getOutput<string>(column, row), column, row, CellComparisonManager);
				case LabelOutputType.DateTime:
					return new LabelCell<DateTime>(getOutput<DateTime>(column, row), column, row, CellComparisonManager);
				case LabelOutputType.TimeSpan:
					return new LabelCell<TimeSpan>(getOutput<TimeSpan>(column, row), column, row, CellComparisonManager);
				case LabelOutputType.Decimal:
					return new DecimalLabelCell(getOutput<decimal>(column, row), column, row, CellComparisonManager);
				case LabelOutputType.Long:
					return new LongLabelCell(getOutput<long>(column, row), column, row, CellComparisonManager);
				case LabelOutputType.GroupedTradeVolume:
					return new GroupedTradeVolumeCell
						(getOutput<GroupedTradeVolumeData>(column, row), column, row, CellComparisonManager, _tradeStatusNotificationManager);
				default:
					QUAREVIAUtils.Verify(false, "Invalid label data type: {0}", column.LabelSpecification.Type);
					// Null is returned only when the verification above does not stop execution.
					return null;
			}
		}

		protected override bool IsColumnEnabled(PortfolioMonitorLabelColumn column)
		{
			// Asks the label controller by the column's label id.
			return _labelController.IsLabelEnabled(column.LabelId);
		}

		ISubscribableValueOutput<T> getOutput<T>(PortfolioMonitorLabelColumn column, IPortfolioMonitorRow row)
			where T : IComparable<T>, IEquatable<T>
		{
			// The output is looked up by the row's symbol and the column's label id. T must be
			// comparable and equatable to itself.
			return _labelController.GetLabelOutput<T>(row.SymbolId, column.LabelId);
		}

		readonly ILabelController _labelController;
		readonly NotificationsManagerBase<IPortfolioMonitorCell, TradeStatusNotificationState> _tradeStatusNotificationManager;
	}
}
