/*
 * Builds text from grid cells and places it on the Windows clipboard so it can be pasted into a
 * spreadsheet. The three CopyToExcel overloads copy different things: one column across every
 * visible row, chosen rows across the supported visible columns, or a single cell. Each cell's
 * text comes from buildRtdLink. For a label column that text is an RTD link built from the row's
 * symbol and the label name; for a user value column it is the cell text from the data source.
 * copyToClipboard then writes the assembled text, skipping empty text and logging failures instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.RtdLinkBuilderContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
	/// <summary>
	/// Coordinates a copying of the grid's cells to the clipboard.
	/// </summary>
	internal sealed class CopyingToClipboardManager
	{
		#region Constructors

		/// <summary>
		/// Creates an instance of a <see cref="CopyingToClipboardManager"/> class.
		/// </summary>
		public CopyingToClipboardManager(IRtdLinkBuilder rtdLinkBuilder, IPortfolioMonitorControl portfolioMonitorControl, PortfolioMonitorDataSource dataSource)
		{
			_rtdLinkBuilder = rtdLinkBuilder.EnsureArgumentNotNull("rtdLinkBuilder");
			_portfolioMonitorControl = portfolioMonitorControl.EnsureArgumentNotNull("portfolioMonitorControl");
			_dataSource = dataSource.EnsureArgumentNotNull("dataSource");
		}

		#endregion

		#region Public Logic

		/// <summary>
		/// Copies all cells of a visible <arg>column</arg> and symbols columns to the clipboard. 
		/// </summary>
		public void CopyToExcel(IPortfolioMonitorColumn column)
		{
			StringBuilder clipboardData = new StringBuilder();
			foreach (var row in _portfolioMonitorControl.GridControl.GetVisibleRows())
			{
				// Each row adds one line of the form symbol, tab, cell content, newline; a row
				// whose proposed symbol is "ABC" gives "ABC", a tab, the link, then
				// Environment.NewLine.
				string contentToCopy = buildRtdLink(column, row);
				clipboardData.AppendFormat("{0}\t{1}{2}",
					row.SymbolSpecification.ProposedSymbol,
					contentToCopy,
					Environment.NewLine);
			}

			copyToClipboard(clipboardData.ToString());
		}


		/// <summary>
		/// Copies cells contained in visible columns of the given rows.
		/// </summary>
		/// <remarks>
		/// Copies all columns.
		/// </remarks>
		public void CopyToExcel(IEnumerable<IPortfolioMonitorRow> portfolioMonitorRows)
		{
			List<IPortfolioMonitorColumn> columns = new List<IPortfolioMonitorColumn>();
			foreach (var column in _portfolioMonitorControl.GridControl.GetVisibleColumns())
			{
				// Filtering here keeps unsupported columns out of the output, so buildRtdLink logs
				// no error for them on every row; column order follows GetVisibleColumns.
				if (isColumnSupported(column))
				{
					columns.Add(column);
				}
			}

			StringBuilder clipboardData = new StringBuilder();
			foreach (var portfolioMonitorRow in portfolioMonitorRows)
			{
				clipboardData.AppendFormat("{0}\t", portfolioMonitorRow.SymbolSpecification.ProposedSymbol);
				foreach (var column in columns)
				{
					// Every cell, including the last one, is followed by a tab; two columns give
					// "symbol\tc1\tc2\t" before the newline.
					clipboardData.AppendFormat("{0}\t", buildRtdLink(column, portfolioMonitorRow));
				}
				clipboardData.Append(Environment.NewLine);
			}

			copyToClipboard(clipboardData.ToString());
		}

		/// <summary>
		/// Copies a cell specified by <arg>column</arg> and <arg>portfolioMonitorRow</arg> to the clipboard.
		/// </summary>
		public void CopyToExcel(IPortfolioMonitorColumn column, IPortfolioMonitorRow portfolioMonitorRow)
		{
			// A single cell is copied without its symbol or any tab; an empty result leaves the
			// clipboard unchanged.
			copyToClipboard(buildRtdLink(column, portfolioMonitorRow));
		}

		#endregion

		#region Private Logic

		private string buildRtdLink(IPortfolioMonitorColumn column, IPortfolioMonitorRow portfolioMonitorRow)
		{
			if (column.Match(ColumnTypeFilter.LabelColumnFilter))
			{
				// Child rows take their label links from the parent row's symbol.
				if (portfolioMonitorRow.ParentRow != null)
				{
					portfolioMonitorRow = portfolioMonitorRow.ParentRow;
				}

				// An unresolved symbol yields empty text rather than a link that points at
				// nothing.
				if (portfolioMonitorRow.SymbolSpecification.ResolveState == ResolveState.Unresolved)
				{
					return string.Empty;
				}

				// The cast relies on a label-filter match meaning the column is a
				// PortfolioMonitorLabelColumn; any other type would throw InvalidCastException.
				var labelSpecification = ((PortfolioMonitorLabelColumn) column).LabelSpecification;
				return _rtdLinkBuilder.BuildLink(portfolioMonitorRow.SymbolSpecification.ProposedSymbol,
					labelSpecification.Name);
			}
			if (column.Match(ColumnTypeFilter.UserValueColumnFilter))
			{
				var cell = _dataSource.GetCell(column, portfolioMonitorRow);
				QUAREVIAUtils.VerifyNotNull(cell, "There is no cell for passed column and row.");

				// Returns the cell text only if the cell is not empty.
				return cell.IsEmpty ? string.Empty : cell.Text;
			}
			Log.Error("Column of such type is not supported: {0}.", column.GetType());
			return string.Empty;
		}

		private static void copyToClipboard(string clipboardText)
		{
			try
			{
				// Returning on empty text keeps whatever was already on the clipboard.
				if (string.IsNullOrEmpty(clipboardText))
				{
					return;
				}

				var dataObject = new DataObject();
				dataObject.SetText(clipboardText);
				// Passing true keeps the data on the clipboard after the application exits.
				Clipboard.SetDataObject(dataObject, true);
			}
			catch (Exception e)
			{
				// Clipboard errors, such as the clipboard being held by another process, are
				// logged here and not rethrown to the caller.
				Log.Error(e, "[CopyingToClipboardManager.copyToClipboard] Cannot copy a following string to clipboard: {0}.", clipboardText);
			}
		}

		/// <summary>
		/// Must stay in step with the two branches of buildRtdLink, or filtered columns would hit
		/// its error path.
		/// </summary>
		private static bool isColumnSupported(IPortfolioMonitorColumn column)
		{
			return column.Match(ColumnTypeFilter.LabelColumnFilter)
				|| column.Match(ColumnTypeFilter.UserValueColumnFilter);
		}
		#endregion
		#region Private Fields
		private readonly PortfolioMonitorDataSource _dataSource;
		private readonly IRtdLinkBuilder _rtdLinkBuilder;
		private readonly IPortfolioMonitorControl _portfolioMonitorControl;
		#endregion
	}
}
