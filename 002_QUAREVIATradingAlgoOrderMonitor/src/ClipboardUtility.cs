/*
 * Copies the grid's visible rows to the clipboard as both HTML and tab-separated text. CopyAll
 * builds one GridData from band captions, per-row cell data and the view's table style colours,
 * then passes it to the converter for each format. Any exception is logged and swallowed, so a
 * failed copy never reaches the caller.
 */
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Framework.UI.Utility.Clipboard;
using QUAREVIA.Framework.Core.Utility;
using DevExpress.XtraGrid.Views.BandedGrid;
using System;
using System.Linq;
using System.Windows.Forms;

namespace QUAREVIA.Trading.AlgoOrderMonitor
{
    internal static class ClipboardUtility
    {
        #region public methods

        public static void CopyAll(ThemedBandedGridView view)
        {
            try
            {
                var gridData = new GridData(
                    getColumnsData(view),
                    getRowsData(view),
                    null,
                    view.TableStyle.HeaderBackColor,
                    view.TableStyle.HeaderTextColor,
                    view.TableStyle.TableBorderColor,
                    view.TableStyle.OddRowBackColor,
                    view.TableStyle.EvenRowBackColor);
                // Passing true to SetDataObject makes the clipboard take its own copy, which is
                // why the stream can be disposed when the using block ends.
                using (var stream = GridToClipboardFormatsConverter.GetHtmlStream(gridData))
                {
                    var dataObject = new DataObject();
                    dataObject.SetData(DataFormats.Html, stream);
                    var text = GridToClipboardFormatsConverter.GetTabSeparatedText(gridData);
                    // Text is set only when the converter returns some, so the clipboard may hold
                    // HTML alone.
                    if (!string.IsNullOrEmpty(text))
                        dataObject.SetText(text);
                    Clipboard.SetDataObject(dataObject, true);
                }
            }
            catch (Exception ex)
            {
                // When this runs, the clipboard may keep whatever it held before.
                Log.Error(ex, "[{0}.{1}]: Can't set data to clipboard.", nameof(ClipboardUtility), nameof(CopyAll));
            }
        }

        #endregion

        #region private methods

        private static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.IList<string>>>
            getColumnsData(ThemedBandedGridView view)
        {
            // Each band becomes one heading, keyed by its caption with an empty value list. A band
            // is skipped when its first column is a header column.
            return view.Bands
                .Cast<GridBand>()
                .Where(band => !view.IsHeaderColumn(band.Columns[0]))
                .Select(band =>
                    new System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.IList<string>>(
                        band.Caption,
                        new System.Collections.Generic.List<string>()))
                .ToList();
        }

        private static GridCellData getCellData(ThemedBandedGridView view, int rowIndex, DevExpress.XtraGrid.Columns.GridColumn gridColumn)
        {
            var viewRowIndex = rowIndex;
            // The loop index is a visible position, so it is turned into a row handle to read text
            // in the order the view shows.
            var text = view.GetRowCellDisplayText(view.GetVisibleRowHandle(rowIndex), gridColumn);
            // The index parity picks the text colour: row 0 uses EvenRowTextColor and row 1 uses
            // OddRowTextColor. Every cell is right-aligned and gets no back colour.
            var isEven = viewRowIndex % 2 == 0;
            var cellTextFont = gridColumn.AppearanceCell.Font;
            var cellForeColor = isEven ? view.TableStyle.EvenRowTextColor : view.TableStyle.OddRowTextColor;
            return new GridCellData(null, cellForeColor, HorizontalAlignment.Right, cellTextFont.Style, text, cellTextFont.FontFamily.Name, cellTextFont.Size);
        }

        private static System.Collections.Generic.List<IGridRowData> getRowsData(ThemedBandedGridView view)
        {
            var rowsData = new System.Collections.Generic.List<IGridRowData>();
            for (var rowIndex = 0; rowIndex < view.RowCount; rowIndex++)
            {
                // Cells follow VisibleColumns order and leave out header columns.
                var rowData = view.VisibleColumns
                    .Cast<DevExpress.XtraGrid.Columns.GridColumn>()
                    .Where(column => !view.IsHeaderColumn(column))
                    .Select(column => getCellData(view, rowIndex, column))
                    .ToList();
                rowsData.Add(new GridRowData(rowData));
            }
            return rowsData;
        }

        #endregion
    }
}
