/*
 * Mirrors a rectangular worksheet block into a cached list of time-stamped rows and tells the
 * callback only which part changed. The leftmost column holds an OLE date serial, or a date serial
 * plus a time serial when _separateDT is set, and the remaining columns hold numbers.
 * OnSheetChanged binds the address and does a full scan, then OnCellsUpdated rescans from the
 * edited row down to the bottom of the block. Rows are stored in _rows by their offset from
 * _firstRow. OnSelectionChanged re-reads the number formats of the first data row. The time stamps
 * must all run in one direction (tracked in _acsending), and notifyValuesChanged reports rows
 * oldest first either way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;
namespace Excel2IC
{
    internal class RangeSubscription : Subscription
    {
        private readonly string _address;
        /// <summary>
        /// When true, both the first and second columns of the block are time columns, so data
        /// starts two columns to the right instead of one.
        /// </summary>
        private readonly bool _separateDT;

        /// <summary>
        /// The whole subscribed block, or null when no sheet is bound; OnCellsUpdated does nothing
        /// while it is null.
        /// </summary>
        private CellRect _area;
        /// <summary>
        /// Sheet row of the first cached row, or null when nothing is cached; _rows[i] always
        /// belongs to sheet row _firstRow + i.
        /// </summary>
        private int? _firstRow;
        /// <summary>
        /// Direction of the time stamps: true for ascending, false for descending, null until two
        /// different stamps have been seen.
        /// </summary>
        private bool? _acsending;
        private List<Row> _rows;

        /// <summary>
        /// Last number format read for each data column of _formatRect. A change in any of them
        /// triggers OnValueFormatChanged.
        /// </summary>
        private string[] _numberFormats;
        private CellRect _formatRect;
        /// <summary>
        /// True while the last selection touched the format row. The next selection change then
        /// re-reads the formats, because the user may have just edited them.
        /// </summary>
        private bool _formatRangeSelected;

        public RangeSubscription(int id, IBookServiceCallback callback, string address, bool separateDT)
            : base(id, callback)
        {
            // Upper-cased once, so ToString and the Range lookup always see the same form.
            _address = address.ToUpper();
            _separateDT = separateDT;
        }

        public override string ToString()
        {
            return _address;
        }

        public override void OnSheetChanged(Excel.Worksheet sheet)
        {
            base.OnSheetChanged(sheet);
            Range range;
            try
            {
                // A bad address makes Range throw, and that exception is rethrown as an
                // ApplicationException that names the address.
                range = sheet == null ? null : sheet.Range[_address];
            }
            catch (Exception)
            {
                throw new ApplicationException("Can't recognize \"" + _address + "\" range");
            }
            // Every sheet change starts from an empty cache with no known direction.
            _rows = new List<Row>();
            _firstRow = null;
            _acsending = null;

            if (range != null)
            {
                _area = new CellRect(range);
                var leftOffset = _separateDT ? 2 : 1;
                // The format row is the top row of the data columns only. For example, a block 5
                // wide with separate date and time gives a format rect 3 wide starting two columns
                // in.
                _formatRect = new CellRect(_area.Left + leftOffset, _area.Top, _area.Width - leftOffset, 1);
                _numberFormats = new string[_formatRect.Width];
                // Forces the following OnSelectionChanged call to read the formats once, whatever
                // is selected.
                _formatRangeSelected = true;

                OnSelectionChanged(sheet == null ? null : new CellRect(sheet.Application.Selection));
                // A null rect makes OnCellsUpdated scan the whole block from its top row.
                OnCellsUpdated(null);
            }
            else
            {
                _formatRect = null;
                _formatRangeSelected = false;
                _area = null;
                // With no range, the callback gets an empty update at index 0 and null arrays,
                // which clears its data.
                Callback.OnRangeValuesChanged(Id, 0, null, null);
            }
        }

        public override void OnSelectionChanged(CellRect rect)
        {
            // Formats are read only when the previous selection touched the format row, and only
            // if that row has at least one data column.
            if (_formatRangeSelected && _formatRect.Width > 0)
            {
                bool updated = false;
                for (int i = 0; i < _numberFormats.Length; i++)
                {
                    var numberFormat = (string)Sheet.Cells[_formatRect.Top, _formatRect.Left + i].NumberFormat;
                    if (_numberFormats[i] != numberFormat)
                    {
                        _numberFormats[i] = numberFormat;
                        updated = true;
                    }
                }

                if (updated)
                {
                    var defines = new ValueFormat[_numberFormats.Length];
                    for (int i = 0; i < _numberFormats.Length; i++)
                    {
                        defines[i] = parseNumberFormat(_numberFormats[i]);
                    }

                    Callback.OnValueFormatChanged(Id, defines);
                }
            }
            // Remembers whether the new selection touches the format row, so the next selection
            // change knows whether to re-check the formats.
            _formatRangeSelected = _formatRect != null && _formatRect.Intersect(rect);
        }

        public override void OnCellsUpdated(CellRect rect)
        {
            if (_area == null)
            {
                return;
            }
            // With no rect, as after a recalculation or sheet switch, the scan starts at the
            // block's top.
            var firstMatchRow = _area.Top;
            if (rect != null)
            {
                if (!rect.Intersect(_area))
                {
                    return;
                }
                // Rows above the edit cannot have changed, so the scan starts at the edited row or
                // the block's top, whichever is lower.
                firstMatchRow = Math.Max(rect.Top, _area.Top);
            }
            // These hold the lowest and highest changed indexes in _rows. int.MaxValue in
            // firstUpdated means nothing changed and no callback is sent.
            int firstUpdated = int.MaxValue;
            int lastUpdated = int.MinValue;
            int dataLeft = _area.Left + (_separateDT ? 2 : 1);
            int dataWidth = _area.Width - (_separateDT ? 2 : 1);

            for (int row = firstMatchRow, end = _area.Top + _area.Height; row < end; row++)
            {
                var time = readDateTime(row, _area.Left, _separateDT);
                // DateTime.MinValue is readDateTime's marker for a row whose time cell is not a
                // number.
                if (time == DateTime.MinValue)
                {
                    // The blank lies at or above the cached block, so the scan skips down to the
                    // next filled time cell.
                    if (_firstRow == null || row <= _firstRow)
                    {
                        // recheck
                        var next = findNextUsedRow(row);
                        // If the next filled cell is below the old first row, the old first row
                        // has been cleared, so the cache is dropped and rebuilt from scratch.
                        if (_firstRow != null && next > _firstRow)
                        {
                            resetRows();
                            firstUpdated = int.MaxValue;
                            lastUpdated = int.MinValue;
                        }
                        // The loop's row++ then lands exactly on the next filled row.
                        row = next - 1;
                    }
                    else
                    {
                        // seems overlapped with another item
                        var cut = row - _firstRow.Value;
                        // A blank inside the cached block cuts the block there. For example, with
                        // _firstRow 10, 6 cached rows and a blank at row 13, cut is 3 and rows 3
                        // to 5 are removed.
                        if (cut < _rows.Count)
                        {
                            _rows.RemoveRange(cut, _rows.Count - cut);
                            firstUpdated = Math.Min(firstUpdated, cut);
                            lastUpdated = Math.Max(lastUpdated, cut - 1);
                        }
                        break;
                    }
                    continue;
                }
                // Data cells that are empty or not numeric become NaN, so they are cached and
                // compared like any other value.
                var values = readValues(row, dataLeft, dataWidth);

                // A stamp above the cached block becomes the new first row, and everything cached
                // is discarded.
                if (_firstRow == null || row < _firstRow)
                {
                    resetRows();
                    _firstRow = row;
                }

                var index = row - _firstRow.Value;

                // A blank row separates this stamp from the cached block, so the block ends there.
                if (index > _rows.Count)
                {
                    break;
                }

                // sanity check
                if (index > 0 && !updateAscending(time, _rows[index - 1].Time))
                {
                    resetRows();
                    Callback.OnError(Id, "Date/Times values should be ordered");
                    return;
                }

                // index equals Count here only when the row directly follows the cache, so the row
                // is appended.
                if (index >= _rows.Count)
                {
                    _rows.Add(new Row(time, values));
                    firstUpdated = Math.Min(firstUpdated, index);
                    lastUpdated = Math.Max(lastUpdated, index);
                }
                else if (_rows[index].Time != time || !_rows[index].Values.SequenceEqual(values))
                {
                    // Only rows whose time or values actually differ widen the changed span;
                    // identical rows produce no notification.
                    _rows[index] = new Row(time, values);
                    firstUpdated = Math.Min(firstUpdated, index);
                    lastUpdated = Math.Max(lastUpdated, index);
                }
            }
            if (firstUpdated < int.MaxValue)
            {
                notifyValuesChanged(firstUpdated, lastUpdated);
            }
        }

        private void resetRows()
        {
            _rows.Clear();
            _firstRow = null;
            _acsending = null;
        }

        private int findNextUsedRow(int startIndex)
        {
            // End(xlDown) from the start row finds the next non-empty cell in the time column,
            // clamped to the block's bottom.
            return Sheet.Range[Sheet.Cells[startIndex, _area.Left], Sheet.Cells[_area.Bottom, _area.Left]].End[XlDirection.xlDown].Row;
        }

        /// <summary>
        /// The first pair of unequal stamps fixes the direction, and equal stamps are accepted in
        /// either direction. On a violation the direction is cleared and false is returned.
        /// </summary>
        private bool updateAscending(DateTime dt, DateTime prevDT)
        {
            if (_acsending != null)
            {
                if ((_acsending.Value && dt < prevDT) || (!_acsending.Value && dt > prevDT))
                {
                    _acsending = null;
                    return false;
                }
            }
            else if (dt != prevDT)
            {
                _acsending = dt > prevDT;
            }
            return true;
        }

        private void notifyValuesChanged(int firstIndex, int lastIndex)
        {
            // With no known direction (one row, or all stamps equal), the cache is treated as
            // ascending.
            bool ascending = _acsending == null || _acsending.Value;
            // Ascending sends everything from firstIndex to the end. Descending sends rows 0
            // through lastIndex, because in time order those rows sit after the changed ones.
            var count = ascending ? _rows.Count - firstIndex : lastIndex + 1;
            var dts = new DateTime[count];
            var valuesList = new double[count][];

            if (ascending)
            {
                for (int i = firstIndex; i < _rows.Count; i++)
                {
                    dts[i - firstIndex] = _rows[i].Time;
                    valuesList[i - firstIndex] = _rows[i].Values;
                }
                Callback.OnRangeValuesChanged(Id, firstIndex, dts, valuesList);
            }
            else
            {
                // Reverses rows so the callback receives oldest first. For example, with 5
                // descending rows and lastIndex 2, the rows go out in the order 2, 1, 0.
                for (int i = lastIndex; i >= 0; i--)
                {
                    dts[lastIndex - i] = _rows[i].Time;
                    valuesList[lastIndex - i] = _rows[i].Values;
                }
                // Position in time order of the oldest row sent. In the example of 5 rows and
                // lastIndex 2, this is 5 - 1 - 2 = 2.
                Callback.OnRangeValuesChanged(Id, _rows.Count - 1 - lastIndex, dts, valuesList);
            }
        }

        private double readDouble(int row, int column)
        {
            // Value2 returns numbers and dates as doubles, with dates as OLE serials, so date
            // cells pass here unchanged.
            var value = Sheet.Cells[row, column].Value2;
            if (value is double)
            {
                return value;
            }
            double result = double.NaN;
            // Text is parsed with the invariant culture after trimming; anything else, such as
            // empty cells, yields NaN.
            if (value is string && double.TryParse(value.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }
            return double.NaN;
        }

        private DateTime readDateTime(int row, int column, bool separateDT)
        {
            var date = readDouble(row, column);
            // Without a separate time column the time part is 0, so the first column alone carries
            // the full serial.
            var time = separateDT ? readDouble(row, column + 1) : 0;
            if (double.IsNaN(date) || double.IsNaN(time))
            {
                return DateTime.MinValue;
            }
            // The date and time serials are added together, since an OLE serial keeps the time of
            // day in its fraction.
            return DateTime.FromOADate(date + time);
        }

        private double[] readValues(int row, int column, int columnCount)
        {
            var result = new double[columnCount];
            for (int i = 0; i < columnCount; i++)
            {
                result[i] = readDouble(row, column + i);
            }
            return result;
        }

        internal struct Row
        {
            public DateTime Time;
            public double[] Values;

            public Row(DateTime time, double[] values)
            {
                Time = time;
                Values = values;
            }
        }
    }
}
