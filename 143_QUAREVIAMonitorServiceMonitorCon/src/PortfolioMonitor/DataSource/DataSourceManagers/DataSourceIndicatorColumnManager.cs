/*
 * Keeps the data source's indicator columns in step with the chart templates exposed by the
 * analytics controller. It walks each chart's template studies to list indicators: conditions of
 * root studies, and outputs that can be visible of other studies, skipping hidden studies. It adds
 * a column for each indicator without one, removes columns whose chart or indicator is no longer
 * listed, and refreshes each column's template data and metadata. It also hides in the data source
 * any indicator whose columns are all empty and hidden in the template, and sets the data source's
 * chart, study and indicator-column flags.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.DataSourceManagers
{
	internal sealed class DataSourceIndicatorColumnManager
	{
		private readonly PortfolioMonitorDataSource _dataSource;
		private readonly IAnalyticsController _analyticsController;
		/// <summary>
		/// Starts true; the setter pushes a new value to every indicator column and UpdateMetadata
		/// reuses it.
		/// </summary>
		private bool _areIndicatorParametersShown = true;

		public DataSourceIndicatorColumnManager(PortfolioMonitorDataSource dataSource, IAnalyticsController analyticsController)
		{
			_dataSource = QUAREVIAUtils.EnsureArgumentNotNull(dataSource, "dataSource");
			_analyticsController = QUAREVIAUtils.EnsureArgumentNotNull(analyticsController, "analyticsController");
		}

		public bool AreIndicatorParametersShown
		{
			get { return _areIndicatorParametersShown; }
			set
			{
				// Setting the same value returns at once, so columns are not refreshed needlessly.
				if (_areIndicatorParametersShown == value)
				{
					return;
				}

				_areIndicatorParametersShown = value;
				foreach (IPortfolioMonitorColumn column in getIndicatorColumnsEnumerator())
				{
					// The cast holds only while every column from the indicator filter is a
					// PortfolioMonitorIndicatorColumn.
					var indicatorColumn = (PortfolioMonitorIndicatorColumn)column;
					indicatorColumn.UpdateMetadata(_areIndicatorParametersShown);
				}
			}
		}

		public void UpdateMetadata()
		{
			foreach (PortfolioMonitorIndicatorColumn column in getIndicatorColumnsEnumerator())
			{
				// Template data is looked up again on every call, as a condition for condition
				// columns, so template changes reach the columns here.
				column.TemplateIndicatorData = getTemplateIndicatorData(
					column.ChartId,
					column.IndicatorKey,
					column.Match(ColumnTypeFilter.ConditionColumnFilter));
				column.UpdateMetadata(_areIndicatorParametersShown);
			}
		}

		public void AddMissingColumns()
		{
			var columnsToAdd = new List<IPortfolioMonitorColumn>();
			// Every indicator of every chart is checked; a column found by chart id and indicator
			// key is kept, otherwise a new column is queued.
			foreach (ChartId chartId in _analyticsController.GetChartIds())
			{
				foreach (IndicatorData indicatorData in getTemplateIndicators(chartId))
				{
					if (_dataSource.FindColumn<IPortfolioMonitorIndicatorColumn>(
						ColumnTypeFilter.IndicatorColumnFilter,
						delegate(IPortfolioMonitorIndicatorColumn column)
						{
							return column.ChartId == chartId && column.IndicatorKey.Equals(indicatorData.IndicatorKey);
						}) == null)
					{
						columnsToAdd.Add(
							createColumn(chartId, getTemplateIndicatorData(chartId, indicatorData.IndicatorKey, indicatorData.IsCondition)));
					}
				}
			}

			// All queued columns are added in one call after the scan.
			_dataSource.AddColumns(columnsToAdd);
		}

		public IEnumerable<IPortfolioMonitorColumn> RemoveLostColumns()
		{
			IList<ChartId> chartIds = _analyticsController.GetChartIds();

			// Copied up front so the loop below walks a fixed snapshot while RemoveColumn changes
			// the data source.
			var indicatorColumns = new List<IPortfolioMonitorColumn>(getIndicatorColumnsEnumerator());
			// Template indicators are listed once per chart here rather than once per column.
			var indicatorsLists = new Dictionary<ChartId, List<IndicatorData>>(chartIds.Count);

			foreach (ChartId chartId in chartIds)
			{
				indicatorsLists.Add(chartId, new List<IndicatorData>(getTemplateIndicators(chartId)));
			}

			var columnsToRemove = new List<IPortfolioMonitorColumn>();
			foreach (IPortfolioMonitorIndicatorColumn indicatorColumn in indicatorColumns)
			{
				// The chart check comes first and short-circuits, so indicatorsLists is indexed
				// only with chart ids it holds.
				if (!chartIds.Contains(indicatorColumn.ChartId) ||
				    !containsIndicatorData(indicatorsLists[indicatorColumn.ChartId], indicatorColumn.IndicatorKey))
				{
					columnsToRemove.Add(indicatorColumn);
					_dataSource.RemoveColumn(indicatorColumn);
				}
			}

			// The returned columns have already been taken out of the data source.
			return columnsToRemove;
		}

		public void UpdateColumnsVisibility()
		{
			// Per indicator key, one map counts columns that are empty and hidden in the template,
			// the other counts all columns.
			var indicatorHiddenInTemplateCount = new Dictionary<StudyIndicatorKey, int>();
			var indicatorTotalCount = new Dictionary<StudyIndicatorKey, int>();

			foreach (PortfolioMonitorIndicatorColumn column in getIndicatorColumnsEnumerator())
			{
				// Every column is made visible first; only indicators chosen below are turned off
				// again.
				column.IsVisibleInDataSource = true;

				if (_dataSource.IsColumnEmpty(column) && !column.TemplateIndicatorData.IsVisible)
				{
					increaseIndicatorsCount(indicatorHiddenInTemplateCount, column.IndicatorKey);
				}

				increaseIndicatorsCount(indicatorTotalCount, column.IndicatorKey);
			}

			foreach (var keyValuePair in indicatorHiddenInTemplateCount)
			{
				// An indicator is hidden only when all its columns qualify, e.g. 2 hidden out of 3
				// leaves all three visible.
				if (keyValuePair.Value != indicatorTotalCount[keyValuePair.Key])
				{
					continue;
				}

				foreach (PortfolioMonitorIndicatorColumn column in getIndicatorColumnsEnumerator())
				{
					if (column.IndicatorKey == keyValuePair.Key)
					{
						column.IsVisibleInDataSource = false;
						column.IsVisibleInView = true;
					}
				}
			}
		}

		public void UpdateDataSourceProperties()
		{
			_dataSource.ContainsCharts = _analyticsController.GetChartIds().Count > 0;
			_dataSource.ContainsStudies = _analyticsController.ContainsStudies;
			// Only columns visible in the template count towards ContainsIndicatorColumns.
			_dataSource.ContainsIndicatorColumns = _dataSource.FindColumn<IPortfolioMonitorIndicatorColumn>(ColumnTypeFilter.IndicatorColumnFilter,
				delegate(IPortfolioMonitorIndicatorColumn column) { return column.IsVisibleInTemplate; }) != null;
		}

		private PortfolioMonitorIndicatorColumn createColumn(ChartId chartId, IndicatorData indicatorData)
		{
			IChartSpecification chartSpecification = _analyticsController.GetChartSpecification(chartId);
			// Condition indicators become boolean columns, output indicators numeric columns.
			return new PortfolioMonitorIndicatorColumn(chartId, chartSpecification, indicatorData,
				indicatorData.IsCondition
					? ColumnType.BooleanIndicatorColumn
					: ColumnType.NumericIndicatorColumn);
		}

		private IndicatorData getTemplateIndicatorData(ChartId chartId, StudyIndicatorKey key, bool isCondition)
		{
			IStudyManager manager = _analyticsController.GetTemplateManager(chartId);
			IStudy study = manager.GetStudyByTag(key.StudyPositionInTree);
			IStudyCurve curve = study.Curves.GetCurveByTag(key.CurveTag);

			// Only one of output and condition is looked up, chosen by isCondition; the other
			// stays null.
			IStudyOutput output = isCondition ? null : curve.StudyOutputs.Find(key.IndicatorName);
			ICondition condition = isCondition ? curve.Conditions.Find(key.IndicatorName) : null;


			// When the chart's template lacks the condition, the lookup is repeated through the
			// template manager for null, and the result then carries that manager, study and
			// curve.
			if (isCondition && condition == null)
			{
				manager = _analyticsController.GetTemplateManager(null);
				study = manager.GetStudyByTag(key.StudyPositionInTree);
				curve = study.Curves.GetCurveByTag(key.CurveTag);

				condition = curve.Conditions.Find(key.IndicatorName);
			}

			var indicatorData = new IndicatorData(manager, study, curve, condition, output);
			return indicatorData;
		}

		private IEnumerable<IPortfolioMonitorColumn> getIndicatorColumnsEnumerator()
		{
			return _dataSource.GetColumns(ColumnTypeFilter.IndicatorColumnFilter);
		}

		private IEnumerable<IndicatorData> getTemplateIndicators(ChartId chartId)
		{
			IStudyManager manager = _analyticsController.GetTemplateManager(chartId);
			// An iterator, so the template is read only as the caller enumerates, and again on
			// each enumeration.
			foreach (IStudy study in manager.Studies)
			{
				if (study.IsHidden)
				{
					continue;
				}
				
				foreach (IStudyCurve curve in study.Curves)
				{
					// Root studies yield only their conditions; other studies yield only outputs
					// that can be visible.
					if (study.IsRootStudy)
					{
						foreach (ICondition condition in curve.Conditions)
						{
							yield return new IndicatorData(manager, study, curve, condition, null);
						}
					}
					else
					{
						foreach (IStudyOutput output in curve.StudyOutputs)
						{
							if (!output.CanBeVisible)
							{
								continue;
							}
						
							yield return new IndicatorData(manager, study, curve, null, output);
						}
					}
				}
			}
		}

		private static bool containsIndicatorData(IEnumerable<IndicatorData> indicators, StudyIndicatorKey indicatorKey)
		{
			foreach (IndicatorData indicatorData in indicators)
			{
				// Linear scan comparing keys with ==; an empty sequence gives false.
				if (indicatorData.IndicatorKey == indicatorKey)
				{
					return true;
				}
			}

			return false;
		}

		private static void increaseIndicatorsCount(IDictionary<StudyIndicatorKey, int> indicators, StudyIndicatorKey key)
		{
			// A missing key starts at 0, so the first call leaves a count of 1.
			if (!indicators.ContainsKey(key))
			{
				indicators.Add(key, 0);
			}

			++indicators[key];
		}
	}
}
