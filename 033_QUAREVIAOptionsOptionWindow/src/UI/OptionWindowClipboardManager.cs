/*
 * Copies the whole banded grid to the clipboard as both HTML and tab-separated text. CopyAll
 * gathers band headers and visible rows into an IGridData, coloring each cell from the table style
 * merged with the cell's own colors. It then hands the data to GridToClipboardFormatsConverter for
 * both formats. Any failure, including a missing band caption, is logged instead of thrown.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Utility.Clipboard;
using QUAREVIA.Options.OptionWindow.Controller.Contract;
using DevExpress.XtraGrid.Views.BandedGrid;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace QUAREVIA.Options.OptionWindow.UI
{
	internal sealed class OptionWindowClipboardManager
	{
		public OptionWindowClipboardManager(ThemedBandedGridView gridView)
		{
			_gridView = gridView;
		}

		/// <summary>
		/// When true, cell foreground colors are recalculated for contrast against the merged
		/// background during copying.
		/// </summary>
		public bool UseHighContrast { get; set; }

		public void CopyAll(IDictionary<string, string> bandCaptions)
		{
			try
			{
				IGridData gridData = collectData(bandCaptions);
				using (var htmlStream = GridToClipboardFormatsConverter.GetHtmlStream(gridData))
				{
					string plainText = GridToClipboardFormatsConverter.GetTabSeparatedText(gridData);
					// SetDataObject with copy enabled keeps the clipboard data available while the application runs and after it exits.
					DataObject dataObject = new DataObject();
					dataObject.SetData(DataFormats.Html, htmlStream);
					dataObject.SetText(plainText);
					Clipboard.SetDataObject(dataObject, true);
				}
			}
			catch (System.Exception exception)
			{
				Log.Error(exception, "[OptionWindowClipboardManager.CopyAll]: Can't set data to clipboard.");
			}
		}

		private IGridData collectData(IDictionary<string, string> bandCaptions)
		{
			return new GridData(
					getColumnsData(bandCaptions),
					getRowsData(),
					null,
					_gridView.TableStyle.HeaderBackColor,
					_gridView.TableStyle.HeaderTextColor,
					_gridView.TableStyle.TableBorderColor,
					_gridView.TableStyle.OddRowBackColor,
					_gridView.TableStyle.EvenRowBackColor);
		}

		private IEnumerable<KeyValuePair<string, IList<string>>> getColumnsData(IDictionary<string, string> bandCaptions)
		{
			var columns = new List<KeyValuePair<string, IList<string>>>();
			// Takes top-level bands in on-screen order; each becomes a header whose sub-band
			// captions, also in order, form the column names below it.
			foreach (var band in _gridView.Bands.OfType<GridBand>().OrderBy(band => band.VisibleIndex))
			{
				var bandColumns = new List<string>();
				foreach (var subBand in band.Children.OfType<GridBand>().OrderBy(childBand => childBand.VisibleIndex))
				{
					bandColumns.Add(subBand.Caption);
				}
				// Captions are looked up by band name. A band absent from the dictionary throws
				// KeyNotFoundException, which CopyAll's catch logs, so nothing reaches the
				// clipboard.
				string bandCaption = bandCaptions[band.Name];
				columns.Add(new KeyValuePair<string, IList<string>>(bandCaption, bandColumns));
			}

			return columns;
		}

		private List<IGridRowData> getRowsData()
		{
			var rows = new List<IGridRowData>();
			for (var viewRowHandle = 0; viewRowHandle < _gridView.RowCount; viewRowHandle++)
			{
				// The loop index counts visible positions up to RowCount and is converted to the
				// row handle the cell lookups need.
				int internalRowHandle = _gridView.GetVisibleRowHandle(viewRowHandle);
				var cellsData = new List<GridCellData>();

				foreach (BandedGridColumn column in _gridView.VisibleColumns)
				{
					var cell = _gridView.GetRowCellValue(internalRowHandle, column) as IOptionWindowCell;
					// Values that are not IOptionWindowCell are skipped rather than added blank,
					// so such a row has fewer entries than there are visible columns.
					if (cell != null)
					{
						var rowColors = new BasicColors
						{
							BackColor = isOddRow(internalRowHandle) ? _gridView.TableStyle.OddRowBackColor : _gridView.TableStyle.EvenRowBackColor,
							ForeColor = isOddRow(internalRowHandle) ? _gridView.TableStyle.OddRowTextColor : _gridView.TableStyle.EvenRowTextColor,
						};

						var cellColors = new BasicColors(cell.BackgroundColor, cell.ForegroundColor);
						var mergedColors = Utility.MergeColors(rowColors, cellColors, UseHighContrast);

						// Alignment and font are fixed to left and regular; only the colors and
						// text come from the cell.
						var cellData = new GridCellData(mergedColors.BackColor, mergedColors.ForeColor, HorizontalAlignment.Left, FontStyle.Regular, cell.Text);
						cellsData.Add(cellData);
					}
				}

				rows.Add(new GridRowData(cellsData.ToArray()));
			}
			return rows;
		}

		private static bool isOddRow(int rowHandle)
		{
			return (rowHandle % 2) == 0;
		}

		private readonly ThemedBandedGridView _gridView;
	}
}
