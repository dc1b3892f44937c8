/*
 * Holds a fixed snapshot of a Portfolio Monitor grid location: pointed row, selected rows, column,
 * cell, group style, area type and editor button. Computed properties answer whether any rows are
 * selected and whether more than one symbol is selected.
 */
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using System.Collections.Generic;
using DevExpress.XtraEditors.Controls;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Utility
{
	internal sealed class ViewAreaInfo
	{
		public readonly IPortfolioMonitorColumn Column;
		public readonly IPortfolioMonitorRow PointedRow;
		public readonly IPortfolioMonitorRow[] SelectedRows;
		public readonly IPortfolioMonitorCell Cell;
		public readonly ColumnGroupStyle GroupStyle;
		public readonly ViewAreaType ViewAreaType;
		public readonly EditorButton Button;

		public ViewAreaInfo() { }

		public ViewAreaInfo(IPortfolioMonitorRow pointedRow, IPortfolioMonitorRow[] selectedRows,
			IPortfolioMonitorColumn column, IPortfolioMonitorCell cell, ColumnGroupStyle groupStyle,
			ViewAreaType viewAreaType, EditorButton button = null)
		{
			PointedRow = pointedRow;
			// A null selection becomes an empty array, so the selection properties can read Length
			// and iterate it.
			SelectedRows = selectedRows ?? new IPortfolioMonitorRow[0];
			Column = column;
			Cell = cell;
			GroupStyle = groupStyle;
			ViewAreaType = viewAreaType;
			Button = button;
		}

		public bool IsEmpty => ViewAreaType == ViewAreaType.Unknown;

		public bool HasRowSelection => SelectedRows.Length != 0;

		/// <summary>
		/// Stops as soon as a second distinct SymbolId appears. Several rows sharing one symbol
		/// give false; for example, three rows of the same symbol return false.
		/// </summary>
		public bool HasMultipleSymbolSelection
		{
			get
			{
				HashSet<SymbolId> selectedSymbols = new HashSet<SymbolId>();
				foreach (var row in SelectedRows)
				{
					if (selectedSymbols.Add(row.SymbolId) && selectedSymbols.Count > 1)
					{
						return true;
					}
				}

				return false;
			}
		}
	}
}
