/*
 * Presents one column of a table whose cells are stored in rows: the column holds no cells itself
 * and finds them through the row list it shares with its table. Its position is recomputed from
 * the shared column list on every access, so inserting or removing other columns shifts it without
 * any update here. Captions come from the chart specification, and a metadata map caches the short
 * caption until UpdateMetadata runs again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;

namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.VirtualTable
{
	/// <summary>
	///     Single column in metric <see cref="VirtualTable" />.
	/// </summary>
	internal sealed class VirtualTableColumn : IVirtualTableColumn, IEnumerable<IVirtualTableCell>, IEnumerable, IVirtualTableColumnUI,
		IVisualParametersContextProvider
	{
		#region Implementation of IVirtualTableColumnUI

		string IVirtualTableColumnUI.ShortCaption
		{
			[DebuggerStepThrough]
			get { return _chartSpec.GetShortCaption(true); }
		}

		string IVirtualTableColumnUI.LongCaption
		{
			[DebuggerStepThrough]
			get { return _chartSpec.GetLongCaption(true); }
		}

		/// <summary>
		/// Returns a copy so callers cannot change the cached metadata.
		/// </summary>
		IDictionary<MetadataProperties, string> IVirtualTableColumnUI.Metadata
		{
			[DebuggerStepThrough]
			get { return new Dictionary<MetadataProperties, string>(_metadata); }
		}

		#endregion

		#region Implementation of IVirtualTableColumn

		public IVirtualTableColumnUI ColumnAsUI
		{
			[DebuggerStepThrough]
			get { return this; }
		}

		IChartSpecification IVirtualTableColumn.ChartSpecification
		{
			[DebuggerStepThrough]
			get { return _chartSpec; }
		}

		IVirtualTableCell IVirtualTableColumn.this[int index]
		{
			[DebuggerStepThrough]
			get { return this[index]; }
		}

		ChartId IVirtualTableColumn.ChartId
		{
			[DebuggerStepThrough]
			get { return _chartId; }
		}

		#endregion
		#region Implementation of IVisualParametersContextProvider

		public IMonitorVisualParametersContext Context
		{
			// Always null; this column supplies no visual parameters context.
			get { return null; }
		}

		#endregion

		private readonly IChartSpecification _chartSpec;
		private readonly ChartId _chartId;
		/// <summary>
		/// Both lists are handed in by the caller and read live, so later changes to them are
		/// visible here.
		/// </summary>
		private readonly IList<VirtualTableRow> _rows;
		private readonly IList<IVirtualTableColumnUI> _columns;
		private readonly Dictionary<MetadataProperties, string> _metadata = new Dictionary<MetadataProperties, string>();

		/// <summary>
		///     Creates instance of <see cref="VirtualTableColumn" />.
		/// </summary>
		public VirtualTableColumn(IChartSpecification chartSpec, ChartId chartId, IList<IVirtualTableColumnUI> columns, List<VirtualTableRow> rows)
		{
			_chartSpec = chartSpec.EnsureArgumentNotNull(nameof(chartSpec));
			_columns = columns.EnsureArgumentNotNull(nameof(columns));
			_rows = rows.EnsureArgumentNotNull(nameof(rows));
			_chartId = chartId.EnsureArgumentNotNull(nameof(chartId));

			UpdateMetadata();
		}

		/// <summary>
		/// Takes a row index and returns that row's cell at this column's current position; the
		/// position is -1 if the column is no longer in the list.
		/// </summary>
		public VirtualTableCell this[int index]
		{
			[DebuggerStepThrough]
			get { return _rows[index][GetIndex()]; }
		}

		public int Index
		{
			get { return GetIndex(); }
		}

		/// <summary>
		/// Linear search of the shared column list on every call.
		/// </summary>
		public int GetIndex()
		{
			return _columns.IndexOf(this);
		}

		/// <summary>
		/// Only the short caption is stored; call again after the chart specification's caption
		/// changes, or the metadata goes stale.
		/// </summary>
		public void UpdateMetadata()
		{
			_metadata[MetadataProperties.ShortCaption] = _chartSpec.GetShortCaption(true);
		}

		#region Implementation of IEnumerable<IVirtualTableCell>

		IEnumerator<IVirtualTableCell> IEnumerable<IVirtualTableCell>.GetEnumerator()
		{
			// Because this is an iterator, the index is taken at the first MoveNext and then kept
			// for the whole pass, even if columns move meanwhile.
			int index = GetIndex();

			foreach (VirtualTableRow row in _rows)
			{
				yield return row[index];
			}
		}

		#endregion

		#region Implementation of IEnumerable

		public IEnumerator GetEnumerator()
		{
			// Delegates to the generic enumerator so both enumerations walk the rows identically.
			return ((IEnumerable<IVirtualTableCell>)this).GetEnumerator();
		}

		#endregion

		public override string ToString()
		{
			return _chartSpec.GetShortCaption(true) ?? string.Empty;
		}
	}
}
