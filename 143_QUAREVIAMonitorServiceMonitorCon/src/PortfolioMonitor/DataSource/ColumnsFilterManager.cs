/*
 * Manages which indicator columns of the portfolio monitor are shown in the view, and saves that
 * choice. GetVisibilityData groups the data source's indicator columns by chart or by indicator
 * key into VisibilityData entries that carry a caption and a combined visibility.
 * SetVisibilityData writes changed entries back to every matching column, and
 * GetVisibleChartColumns collects the charts that have any visible column. Serialize writes a
 * version byte followed by a count and name/visibility pairs. Deserialize checks that byte and
 * restores visibility by matching names.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ColumnsVisibility;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
	internal sealed class ColumnsFilterManager : IArchiveSerializable
	{
		/// <summary>
		/// Serialize always writes this value first; Deserialize accepts only this value.
		/// </summary>
		private const Byte SERIALIZATION_VERSION = 0;

		private readonly IPortfolioMonitorDataSource _dataSource;

		public ColumnsFilterManager(IPortfolioMonitorDataSource dataSource)
		{
			_dataSource = dataSource.EnsureArgumentNotNull("dataSource");
		}

		#region Serialization interface

		public void Serialize(IBitWriter archive)
		{
			archive.VerifyArgumentNotNull("archive");
			archive.WriteByte(SERIALIZATION_VERSION);
			serializeRecentVersion(archive);
		}

		public void Deserialize(IBitReader archive)
		{
			archive.VerifyArgumentNotNull("archive");
			var version = archive.ReadByte();
			switch (version)
			{
				case SERIALIZATION_VERSION: deserializeVersion0(archive); break;
				// Any other version is reported through Verify with the version and type in the
				// message, and nothing more is read from the archive.
				default: QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(ColumnsFilterManager)); break;
			}
		}

		#endregion

		#region Interface for PortfolioMonitorDataSource

		public IEnumerable<VisibilityData> GetVisibilityData(IPortfolioMonitorIndicatorColumn specificColumn, bool forChart)
		{
			var result = new List<VisibilityData>();
			// A null specificColumn leaves both filters null, so every column visible in the data
			// source is grouped.
			var specificChartId = specificColumn?.ChartId;
			var specificIndicatorKey = specificColumn?.IndicatorKey;
			// For charts, there is one entry per chart id, limited to the given indicator key.
			// Otherwise there is one entry per indicator key, limited to the given chart.
			if (forChart)
			{
				foreach (var keyValuePair in extractUniqueChartIds(specificIndicatorKey))
				{
					result.Add(new VisibilityData(keyValuePair.Key, specificIndicatorKey, keyValuePair.Value.First, keyValuePair.Value.Second));
				}
				return result;
			}
			foreach (var keyValuePair in extractUniqueIndicatorKeys(specificChartId))
			{
				result.Add(new VisibilityData(specificChartId, keyValuePair.Key, keyValuePair.Value.First, keyValuePair.Value.Second));
			}
			return result;
		}

		public void SetVisibilityData(IEnumerable<VisibilityData> visibilityData)
		{
			foreach (var setting in visibilityData)
			{
				// Entries that were not changed are skipped, so the columns they describe keep
				// their current view visibility.
				if (setting.IsChanged == false)
				{
					continue;
				}
				// A null ChartId or IndicatorKey in the entry matches any column, so a chart entry
				// switches all of that chart's indicator columns at once.
				foreach (var column in getRelatedColumns(setting))
				{
					((PortfolioMonitorIndicatorColumn)column).IsVisibleInView = setting.Visible;
				}
			}
		}

		public HashSet<ChartId> GetVisibleChartColumns()
		{
			var visibleSymbols = new HashSet<ChartId>();
			// Unfiltered chart grouping, so a chart counts as visible when at least one of its
			// columns is visible in the view.
			foreach (var data in GetVisibilityData(null, true))
			{
				if (data.Visible)
				{
					visibleSymbols.Add(data.ChartId);
				}
			}
			return visibleSymbols;
		}

		#endregion

		#region Serialization Helpers

		private void serializeRecentVersion(IBitWriter archive)
		{
			// Copied into a list so the count can be written ahead of the entries, which
			// Deserialize reads back in that order.
			var columns = new List<IPortfolioMonitorColumn>(getIndicatorColumns());
			// Serialize columns visibility.
			archive.WriteInt32(columns.Count);
			foreach (PortfolioMonitorIndicatorColumn column in columns)
			{
				archive.WriteString(column.UniqueName);
				archive.WriteBool(column.IsVisibleInView);
			}
		}

		private void deserializeVersion0(IBitReader archive)
		{
			var columns = new List<IPortfolioMonitorColumn>(getIndicatorColumns());
			// Deserialize columns visibility.
			var countOfVisibilities = archive.ReadInt32();
			for (var i = 0; i < countOfVisibilities; i++)
			{
				var uniqueName = archive.ReadString();
				var isVisible = archive.ReadBool();
				foreach (PortfolioMonitorIndicatorColumn column in columns)
				{
					if (column.UniqueName != uniqueName)
					{
						continue;
					}
					column.IsVisibleInView = isVisible;
					break;
				}
			}
		}

		#endregion

		//Only names of visible in DataSource columns will be extracted.
		private Dictionary<ChartId, Pair<string, bool>> extractUniqueChartIds(StudyIndicatorKey specificIndicatorKey)
		{
			var columsData = new Dictionary<ChartId, Pair<string, bool>>();
			foreach (PortfolioMonitorIndicatorColumn column in getIndicatorColumns())
			{
				if (column.IsVisibleInDataSource == false)
				{
					continue;
				}
				if (specificIndicatorKey != null && column.IndicatorKey != specificIndicatorKey)
				{
					continue;
				}
				Pair<string, bool> columnData;
				// The first column seen for a chart supplies the caption and the initial
				// visibility.
				if (columsData.TryGetValue(column.ChartId, out columnData) == false)
				{
					//NOTE! Caption of chart column is caption of first indicator from this chart.
					columnData = new Pair<string, bool>(column.GetCaption(false), column.IsVisibleInView);
					columsData.Add(column.ChartId, columnData);
				}
				// Each further column of the chart is ORed in, so columns hidden, visible give an
				// entry that is visible.
				columnData.Second |= column.IsVisibleInView;
			}
			return columsData;
		}

		//Only names of visible in DataSource indicator columns will be extracted.
		private Dictionary<StudyIndicatorKey, Pair<string, bool>> extractUniqueIndicatorKeys(ChartId specificChartId)
		{
			var columsData = new Dictionary<StudyIndicatorKey, Pair<string, bool>>();
			foreach (PortfolioMonitorIndicatorColumn column in getIndicatorColumns())
			{
				if (column.IsVisibleInDataSource == false)
				{
					continue;
				}
				if (specificChartId != null && column.ChartId != specificChartId)
				{
					continue;
				}
				Pair<string, bool> columnData;
				if (columsData.TryGetValue(column.IndicatorKey, out columnData) == false)
				{
					// The indicator caption, unlike the chart caption, comes from
					// GetIndicatorCaption(true).
					columnData = new Pair<string, bool>(column.GetIndicatorCaption(true), column.IsVisibleInView);
					columsData.Add(column.IndicatorKey, columnData);
				}
				// As with charts, an indicator key counts as visible when any of its columns is.
				columnData.Second |= column.IsVisibleInView;
			}
			return columsData;
		}

		//If data.ChartId != null, only indicator columns with appropriated ChartId will be returned.
		//If data.IndicatorKey != null, only indicator columns with appropriated IndicatorKey will be returned.
		private IEnumerable<IPortfolioMonitorIndicatorColumn> getRelatedColumns(VisibilityData data)
		{
			// Yields lazily, so the filter runs while SetVisibilityData iterates the result.
			foreach (IPortfolioMonitorIndicatorColumn column in getIndicatorColumns())
			{
				if (data.ChartId != null && column.ChartId != data.ChartId)
				{
					continue;
				}
				if (data.IndicatorKey != null && column.IndicatorKey != data.IndicatorKey)
				{
					continue;
				}
				yield return column;
			}
		}

		private IEnumerable<IPortfolioMonitorColumn> getIndicatorColumns()
		{
			// Every lookup in this class goes through this filter, so only indicator columns are
			// grouped, serialized or changed.
			return _dataSource.GetColumns(ColumnTypeFilter.IndicatorColumnFilter);
		}
	}
}
