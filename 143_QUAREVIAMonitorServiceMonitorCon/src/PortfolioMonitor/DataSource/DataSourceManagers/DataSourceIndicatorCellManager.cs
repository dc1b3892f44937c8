using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.UI.StudyEngineUtility.ConditionImageProvider;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.DataSourceManagers
{
	/// <summary>
	///   <para>Provides operations with the portfolio monitor's cells corresponding to indicator outputs and conditions.</para>
	/// </summary>
	internal sealed class DataSourceIndicatorCellManager
	{
		/// <summary>Constructs an instance of the data source cell manager.</summary>
		public DataSourceIndicatorCellManager
			(PortfolioMonitorDataSource dataSource, IAnalyticsController analyticsController,
			 IConditionImageProvider conditionImageProvider, CellComparisonManager cellComparisonManager)
		{
			_dataSource = dataSource.EnsureArgumentNotNull("dataSource");
			_analyticsController = analyticsController.EnsureArgumentNotNull("analyticsController");
			_conditionImageProvider = conditionImageProvider.EnsureArgumentNotNull("conditionImageProvider");
			_cellComparisonManager = cellComparisonManager.EnsureArgumentNotNull("cellComparisonManager");
		}

		/// <summary>Updates indicator cells data.</summary>
		public void UpdateCells()
		{
			IEnumerable<IPortfolioMonitorColumn> columns = _dataSource.GetColumns(ColumnTypeFilter.IndicatorColumnFilter);

			// Only top-level rows get indicator cells; rows that have a parent row are left alone.
			IEnumerable<IPortfolioMonitorRow> rows = _dataSource.FindAllRows(row => row.ParentRow == null);
			foreach (PortfolioMonitorIndicatorColumn column in columns)
			{
				// Every indicator column follows the global analytics switch, whatever its own
				// settings are.
				column.IsEnabled = _analyticsController.IsAnalyticsEnabled;
				foreach (PortfolioMonitorRow row in rows)
				{
					// The order matters: the cell is created or emptied first, then output
					// conditions are refreshed on the current cell, and only then is the marker
					// compared against that cell's data.
					updateIndicatorCellState(row, column);
					updateConditionsInOutputCell(row, column);
					updateModificationMarker(row, column);
				}
			}
		}

		/// <summary>Builds and returns data of indicator corresponding to the specified cell in the data source.</summary>
		public IndicatorData GetIndicatorDataForAlerts(IPortfolioMonitorColumn column, SymbolId symbolId, bool toUseOutputs)
		{
			// The alert lookup uses the top-level row for the symbol, the same rows that
			// UpdateCells fills.
			IPortfolioMonitorRow row =
				_dataSource.FindRow(r => r.ParentRow == null && r.SymbolId == symbolId);
			// Empty data is returned unless the cell is of the requested kind, an output cell or a
			// condition cell, so an alert never reads data of the other kind.
			if (!(toUseOutputs
			        ? _dataSource.ContainsIndicatorForAlert<OutputCell>(column, row)
			        : _dataSource.ContainsIndicatorForAlert<ConditionCell>(column, row)))
				return IndicatorData.Empty;

			return _dataSource.GetCellData(row, column).IndicatorData;
		}

		void updateIndicatorCellState(IPortfolioMonitorRow row, IPortfolioMonitorIndicatorColumn column)
		{
			// An unresolved symbol or disabled analytics always gives empty data, which hides any
			// cell that is showing.
			IndicatorData indicatorData = row.SymbolSpecification.ResolveState
			                              != ResolveState.Resolved || !_analyticsController.IsAnalyticsEnabled
				                              ? IndicatorData.Empty
				                              : buildIndicatorDataForCell(column, row);
			CellBase currentCell = _dataSource.GetCellData(row, column);
			bool cellContainsData = !(currentCell is EmptyCell);
			bool shouldShowData = indicatorData.IsVisible;
			bool needToShowData = shouldShowData && !cellContainsData;
			bool needToHideCell = !shouldShowData && cellContainsData;
			// This also covers a cell that is still shown with empty data once real data turns up,
			// so the cell is reset and can be rebuilt on a later pass.
			bool hasNotAppropriateData = currentCell.IndicatorData.IsEmpty && !indicatorData.IsEmpty;
			if (needToShowData)
			{
				// Indicator has just started to produce output value.
				var cell
					= indicatorData.IsCondition
					  ? (CellBase)new ConditionCell(column, row, indicatorData, _conditionImageProvider, _cellComparisonManager)
					  : new OutputCell(column, row, indicatorData, _conditionImageProvider, _cellComparisonManager);
				_dataSource.SetCellData(column, row, cell);
			}
			else if (needToHideCell || hasNotAppropriateData)
				// Indicator has just stopped producing output value.
				_dataSource.EmptyCell(column, row, indicatorData);
		}

		void updateConditionsInOutputCell(IPortfolioMonitorRow row, IPortfolioMonitorColumn column)
		{
			// Condition cells and empty cells fail the cast and are skipped.
			var outputCell = _dataSource.GetCellData(row, column) as OutputCell;
			if (outputCell != null)
				outputCell.UpdateConditions();
		}

		/// <summary>
		/// Asks whether the indicator data in the specified column and row
		/// ("template" indicator data built from the setup study engine instance)
		/// and the indicator data copied from the real study engine instance ("modified" indicator data) differ.
		/// Sets the modification marker of the corresponding cell accordingly.
		/// </summary>
		void updateModificationMarker(IPortfolioMonitorRow row, PortfolioMonitorIndicatorColumn column)
		{
			CellBase cell = _dataSource.GetCellData(row, column);
			// Hidden cells keep their marker as it was, because there is no visible data to
			// compare.
			if (cell.IndicatorData.IsVisible)
			{
				bool toShowModificationMarker = PortfolioMonitorDataSource.IsDataModified(column.TemplateIndicatorData,
				                                                                          cell.IndicatorData);
				cell.SetModificationMarker(toShowModificationMarker);
			}
		}

		IndicatorData buildIndicatorDataForCell(IPortfolioMonitorIndicatorColumn column, IPortfolioMonitorRow row)
		{
			// When there is no study manager for this chart and symbol, the result is empty data,
			// not an error.
			IStudyManager studyManager = _analyticsController.GetStudyManager(column.ChartId, row.SymbolId);
			if (studyManager == null)
				return IndicatorData.Empty;
			
			IStudy study = studyManager.GetStudyByTag(column.StudyPositionInTree);
			// A missing study or curve is reported through Verify, since the column's position and
			// tag are expected to exist in the study tree.
			QUAREVIAUtils.VerifyNotNull(study, "Study with specified '{0}' position was not found.", column.StudyPositionInTree);

			IStudyCurve curve = study.Curves.GetCurveByTag(column.IndicatorKey.CurveTag);
			QUAREVIAUtils.VerifyNotNull(curve, "Study curve with specified '{0}' tag was not found.", column.IndicatorKey.CurveTag);

			ICondition condition = null;
			IStudyOutput output = null;
			// A condition column builds data from a condition only and any other column from an
			// output only, so exactly one of the two is ever looked up.
			if (column.Match(ColumnTypeFilter.ConditionColumnFilter))
				// If we have condition in the column, we should build indicator data with condition.
				condition = curve.Conditions.Find(column.IndicatorName);
			else
				// In other case we should build indicator data output.
				output = curve.StudyOutputs.Find(column.IndicatorName);

			// When the named condition or output cannot be found, the result is empty data, so the
			// cell is hidden rather than built from partial data.
			return condition == null && output == null
				? IndicatorData.Empty
				: new IndicatorData(studyManager, study, curve, condition, output);
		}

		readonly PortfolioMonitorDataSource _dataSource;
		readonly IAnalyticsController _analyticsController;
		readonly IConditionImageProvider _conditionImageProvider;
		readonly CellComparisonManager _cellComparisonManager;
	}
}
