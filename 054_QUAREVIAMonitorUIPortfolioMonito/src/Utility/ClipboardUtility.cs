/*
 * Copies Portfolio Monitor grid content to the Windows clipboard and reads symbol lists back from
 * it. CopyAll gathers header captions and each cell's text, colors, font and alignment from the
 * grid and its data source into an IGridData. It then has GridToClipboardFormatsConverter render
 * that as both HTML and tab-separated text. CopySelectedRows and CopySelectedCell put plain text
 * only: top-level symbols in row order, or one header line followed by one cell line.
 * GetSymbolsInClipboard splits clipboard text into lines and keeps the part of each line before
 * its first control character. The copy and read methods log failures instead of throwing.
 */
using System;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid;
using QUAREVIA.Framework.UI.Utility.Clipboard;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Market.UI.Accessories.Preferences;
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Monitor.Service.ComponentsContract;
using System.Drawing;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using PriceDisplayHintProvider = QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
using FontSize = QUAREVIA.Market.UI.Accessories.Preferences.FontSize;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Utility
{
	internal sealed class ClipboardUtility : GridControlExtension
	{
		public ClipboardUtility(GridControl gridControl)
			: base(gridControl) { }

		public void CopyAll()
		{
			try
			{
				var gridData = collectData();
				// The HTML stream and the plain text go into one DataObject, so the paste target
				// can pick whichever format it supports. The stream is disposed only after
				// SetDataObject has returned. Passing true to SetDataObject keeps the data on the
				// clipboard after the application exits.
				using (var stream = GridToClipboardFormatsConverter.GetHtmlStream(gridData))
				{
					var text = GridToClipboardFormatsConverter.GetTabSeparatedText(gridData);
					DataObject dataObject = new DataObject();
					dataObject.SetData(DataFormats.Html, stream);
					dataObject.SetText(text);
					Clipboard.SetDataObject(dataObject, true);
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex, "[ClipboardUtility.CopyAll]: Can't set data to clipboard.");
			}
		}

		public void CopySelectedRows(IEnumerable<int> rowIndexes)
		{
			try
			{
				// A duplicate index in rowIndexes makes the SortedList add throw. The catch below
				// then logs the error, and nothing is copied.
				List<string> symbols = new List<string>(getSymbolsInVisibleOrder(rowIndexes));
				string selectedText = string.Join(Environment.NewLine, symbols.ToArray());

				DataObject dataObject = new DataObject();
				dataObject.SetText(selectedText);
				Clipboard.SetDataObject(dataObject, true);
			}
			catch (Exception ex)
			{
				Log.Error(ex, "[ClipboardUtility.CopySelectedRows]: Can't set data to clipboard.");
			}
		}

		public void CopySelectedCell(IPortfolioMonitorCell cell, IPortfolioMonitorColumn column)
		{
			try
			{
				string columnHeader = column.GetCaption(true);
				// In the ungrouped layout, an indicator column's header line shows the indicator
				// caption instead of the column caption.
				if (column.Match(ColumnTypeFilter.IndicatorColumnFilter) && GridControl.GroupStyle == ColumnGroupStyle.None)
				{
					columnHeader = ((IPortfolioMonitorIndicatorColumn)column).GetIndicatorCaption(true);
				}
				string selectedCell = string.Join(Environment.NewLine, columnHeader, cell.ClipboardText);

				DataObject dataObject = new DataObject();
				dataObject.SetText(selectedCell);
				Clipboard.SetDataObject(dataObject, true);
			}
			catch (Exception ex)
			{
				Log.Error(ex, "[ClipboardUtility.CopySelectedCell]: Can't set data to clipboard.");
			}
		}

		public static IList<string> GetSymbolsInClipboard()
		{
			try
			{
				List<string> list = new List<string>();

				string text = Clipboard.GetText();
				if (string.IsNullOrEmpty(text))
				{
					return list;
				}
				// Lines that are empty after the split are dropped here. Lines that become empty
				// after trimming are dropped by the check below.
				foreach (string item in text.Split(new string[1] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
				{
					string substringToFirstControlCharacter = getSubstringToFirstControlCharacter(item);
					if (!string.IsNullOrEmpty(substringToFirstControlCharacter))
					{
						list.Add(substringToFirstControlCharacter);
					}
				}
				return list;
			}
			catch (Exception ex)
			{
				Log.Error(ex, "[ClipboardUtility.GetSymbolsInClipboard]: Can't get symbols from clipboard.");
				return new List<string>();
			}
		}

		/// <summary>
		/// Builds one (caption, child captions) pair per header group. Hidden bands are skipped,
		/// and so are bands that start with the row-header or symbol column, because collectData
		/// puts the symbol caption into the headers-intersection cell. A band without children
		/// becomes a pair with an empty child list. A band with children is split into groups, and
		/// each group is keyed by the parent caption of its first band.
		/// </summary>
		private IEnumerable<KeyValuePair<string, IList<string>>> getColumnsData()
		{
			List<KeyValuePair<string, IList<string>>> columnsData = new List<KeyValuePair<string, IList<string>>>();
			foreach (var gridBand in GridView.Bands.OfType<DevExpress.XtraGrid.Views.BandedGrid.GridBand>())
			{
				if (!gridBand.Visible || GridControl.IsRowHeadersOrSymbolColumn(ThemedBandedGridView.GetFirstChildVisibleColumn(gridBand)))
				{
					continue;
				}
				if (!gridBand.HasChildren)
				{
					columnsData.Add(new KeyValuePair<string, IList<string>>(getCaption(gridBand), new List<string>()));
					continue;
				}
				foreach (var item in  GridControl.DivideToChildBandGroups(gridBand, null))
				{
					List<string> childCaptions = new List<string>();
					foreach (var childBand in item)
					{
						childCaptions.Add(getCaption(childBand));
					}
					columnsData.Add(new KeyValuePair<string, IList<string>>(getCaption(item[0], true), childCaptions));
				}
			}
			return columnsData;
		}

		private GridCellData getSymbolCellData(int rowIndex, DevExpress.XtraGrid.Columns.GridColumn gridColumn)
		{
			IPortfolioMonitorRow dataSourceRow = GridControl.GetDataSourceRow(rowIndex);
			IPortfolioMonitorColumn dataSourceColumn = GridControl.GetDataSourceColumn(gridColumn);
			SymbolSpecification symbolSpecification = GridControl.GetDataSourceRow(rowIndex).SymbolSpecification;
			// While the symbol is still resolving, the cell is forced to italic, overriding any
			// font style from formatting.
			bool isResolving = symbolSpecification.ResolveState == ResolveState.Resolving;
			IVisualParametersContextProvider visualParametersContextProvider = DataSource.GetCell(dataSourceColumn, dataSourceRow) as IVisualParametersContextProvider;
			BasicFormattingGroup cellBasicFormattingGroup = GridPainterMonitorBase.GetCellBasicFormattingGroup(dataSourceColumn, dataSourceRow, visualParametersContextProvider);
			QUAREVIA.Framework.UI.Controls.Types.BasicColors basicColors = GridPainterMonitorBase.CalculateSymbolCellColors(visualParametersContextProvider, symbolSpecification, dataSourceRow.PriceDisplayHint, cellBasicFormattingGroup, GridControl.GridStyle, false);
			FontStyle style = calculateFontStyle(cellBasicFormattingGroup);
			string fontFamily = calculateFontFamily(cellBasicFormattingGroup);
			float fontSize = calculateFontSize(cellBasicFormattingGroup, GridControl.GridStyle.FontSizingStyle);
			// Symbol cells are always left-aligned and show FullSymbol. Their font size comes from
			// FontSizingStyle, while data cells use PriceFontSizingStyle.
			return new GridCellData(basicColors.BackColor, basicColors.ForeColor, HorizontalAlignment.Left, isResolving ? FontStyle.Italic : style, symbolSpecification.FullSymbol, fontFamily, fontSize);
		}

		private GridCellData getCellData(int rowIndex, DevExpress.XtraGrid.Columns.GridColumn gridColumn)
		{
			IPortfolioMonitorCell dataSourceCell = (IPortfolioMonitorCell)GridView.GetRowCellValue(rowIndex, gridColumn);
			IPortfolioMonitorRow dataSourceRow = GridControl.GetDataSourceRow(rowIndex);
			IPortfolioMonitorColumn dataSourceColumn = GridControl.GetDataSourceColumn(gridColumn);
			PriceDisplayHintProvider.PriceDisplayHint? cellPriceDisplayHint = DataSource.GetCellPriceDisplayHint(dataSourceColumn, dataSourceRow);
			// The background is computed first because CalculateDataCellTextColor takes it as an
			// input for the text color.
			Color color = GridPainterMonitorBase.CalculateDataCellCustomBackground(dataSourceColumn, dataSourceCell, dataSourceRow, cellPriceDisplayHint, GridControl.GridStyle, true);
			BasicFormattingGroup basicFormattingGroup = GridPainterMonitorBase.MergeAndGetActiveGroup(dataSourceColumn, dataSourceRow);
			FontStyle fontStyle = calculateFontStyle(basicFormattingGroup);
			HorizontalAlignment alignment = calculateAlignment(basicFormattingGroup, HorizontalAlignment.Right);
			string fontFamily = calculateFontFamily(basicFormattingGroup);
			float fontSize = calculateFontSize(basicFormattingGroup, GridControl.GridStyle.PriceFontSizingStyle);
			Color foreColor = GridPainterMonitorBase.CalculateDataCellTextColor(dataSourceColumn, dataSourceRow, dataSourceCell, cellPriceDisplayHint, GridControl.GridStyle, color);
			// A cell with a modification marker gets underline added on top of whatever style the
			// formatting group gives.
			fontStyle = (dataSourceCell.ToDrawModificationMarker ? (fontStyle | FontStyle.Underline) : fontStyle);
			return new GridCellData(color, foreColor, alignment, fontStyle, dataSourceCell.ClipboardText, fontFamily, fontSize);
		}

		/// <summary>
		/// Starts from the sizing style's default size and uses the group's size only when that
		/// size is active. It converts the result to points through the same sizing style.
		/// </summary>
		private static float calculateFontSize(BasicFormattingGroup group, Domain.FontSizingStyle fontStyle)
		{
			FontSize fontSize = fontStyle.FontSize;
			if (group != null && group.IsFontSizeActive)
			{
				fontSize = Domain.FontSizingStyle.GetFontSize(group.FontSize.Value);
			}
			return fontStyle.GetValue(fontSize).SizeInPoints;
		}

		/// <summary>
		/// Returns null when the group is null or has no active font family.
		/// </summary>
		private static string calculateFontFamily(BasicFormattingGroup group)
		{
			if (group != null && group.IsFontFamilyActive)
			{
				return group.FontFamily;
			}
			return null;
		}

		private static HorizontalAlignment calculateAlignment(BasicFormattingGroup group, HorizontalAlignment defaulAlignment)
		{
			if (group != null && group.IsContentAlignmentActive)
			{
				return group.ContentAlignment.Value;
			}
			return defaulAlignment;
		}

		private static FontStyle calculateFontStyle(BasicFormattingGroup group)
		{
			if (group != null && group.IsFontStyleActive)
			{
				return group.FontStyle.Value;
			}
			return FontStyle.Regular;
		}

		private List<IGridRowData> getRowsData()
		{
			List<IGridRowData> list = new List<IGridRowData>();
			for (int i = 0; i < GridView.RowCount - 1; i++)
			{
				List<GridCellData> cells = new List<GridCellData>();
				foreach (var gridColumn in GridControl.GetVisibleBoundColumns())
				{
					cells.Add(GridControl.IsSymbolColumn(gridColumn)
						? getSymbolCellData(i, gridColumn)
						: getCellData(i, gridColumn));
				}
				list.Add(new GridRowData(cells.ToArray()));
			}
			return list;
		}

		/// <summary>
		/// Keys the symbols by row index, so the output follows grid order rather than selection
		/// order. For example, indexes 5 and 2 yield row 2's symbol, then row 5's. Child rows
		/// (those with a ParentRow) are skipped.
		/// </summary>
		private IEnumerable<string> getSymbolsInVisibleOrder(IEnumerable<int> rowIndexes)
		{
			SortedList<int, string> sortedList = new SortedList<int, string>();
			foreach (int rowIndex in rowIndexes)
			{
				IPortfolioMonitorRow dataSourceRow = GridControl.GetDataSourceRow(rowIndex);
				if (dataSourceRow.ParentRow == null)
				{
					sortedList.Add(rowIndex, dataSourceRow.SymbolSpecification.ProposedSymbol);
				}
			}
			return sortedList.Values;
		}

		private IGridData collectData()
		{
			MonitorGridStyle gridStyle = GridControl.GridStyle;
			Color color = gridStyle.ActualHeaderTextColor;
			HeadersIntersectionCellData headersIntersectionCellData = new HeadersIntersectionCellData(color);
			// The symbol column's caption goes into the corner cell where the header row and the
			// symbol column meet, and it uses the header text color.
			headersIntersectionCellData.AppendText(getCaption(GridControl.GetSymbolDataSourceColumn()));
			return new GridData(getColumnsData(), getRowsData(), headersIntersectionCellData, gridStyle.HeaderBackColor, color, gridStyle.TableBorderColor, gridStyle.OddRowBackColor, gridStyle.EvenRowBackColor);
		}

		/// <summary>
		/// For indicator columns, the result depends on whether the band is a chart header and on
		/// the flag. A non-chart band with the flag false, or a chart-header band with the flag
		/// true, gets the indicator caption. Every other case gets the column caption.
		/// </summary>
		private string getCaption(DevExpress.XtraGrid.Views.BandedGrid.GridBand band, bool toGetParentCaption = false)
		{
			IPortfolioMonitorColumn dataSourceColumn = GridControl.GetDataSourceColumn(band);
			if (dataSourceColumn.Match(ColumnTypeFilter.IndicatorColumnFilter))
			{
				bool isChartHeader = GridControl.IsChartHeader(band);
				IPortfolioMonitorIndicatorColumn portfolioMonitorIndicatorColumn = (IPortfolioMonitorIndicatorColumn)dataSourceColumn;
				if (isChartHeader == toGetParentCaption)
				{
					return portfolioMonitorIndicatorColumn.GetIndicatorCaption(true);
				}
				return portfolioMonitorIndicatorColumn.GetCaption(true);
			}
			return dataSourceColumn.GetCaption(true);
		}

		/// <summary>
		/// A null column yields an empty caption.
		/// </summary>
		private static string getCaption(IPortfolioMonitorColumn dataColumn)
		{
			if (dataColumn != null)
			{
				return dataColumn.GetCaption(true);
			}
			return string.Empty;
		}

		/// <summary>
		/// Tab counts as a control character, so a tab-separated line keeps only its first field.
		/// For example, " XYZ \t1.5" becomes "XYZ".
		/// </summary>
		private static string getSubstringToFirstControlCharacter(string text)
		{
			for (int i = 0; i < text.Length; i++)
			{
				if (char.IsControl(text[i]))
				{
					return text.Substring(0, i).Trim();
				}
			}
			return text.Trim();
		}
	}
}
