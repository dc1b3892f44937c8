// Stand-in for Excel itself, the Office host program the Excel2IC add-in runs in (not rebuilt): a
// worksheet of the in-memory Excel, whose cells the user (or a test) types into and selects.

using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;

namespace OfficeHostStandIn
{
    /// <summary>
    /// A worksheet: its cells' values and number formats, and the events Excel raises when the user
    /// types into cells or selects them.
    /// </summary>
    public sealed class ExcelWorksheet : Worksheet
    {
        private readonly ExcelApplication _application;
        private readonly Dictionary<long, object> _values = new Dictionary<long, object>();
        private readonly Dictionary<long, string> _numberFormats = new Dictionary<long, string>();

        internal ExcelWorksheet(ExcelApplication application, string name)
        {
            _application = application;
            Name = name;
        }

        /// <inheritdoc />
        public string Name { get; private set; }

        /// <inheritdoc />
        public Application Application
        {
            get { return _application; }
        }

        /// <inheritdoc />
        public Range Cells
        {
            get { return new ExcelRange(this, 1, 1, ExcelRange.MAX_ROWS, ExcelRange.MAX_COLUMNS); }
        }

        /// <inheritdoc />
        public Range Range
        {
            get { return Cells; }
        }

        /// <inheritdoc />
        public event DocEvents_ChangeEventHandler Change;

        /// <inheritdoc />
        public event DocEvents_SelectionChangeEventHandler SelectionChange;

        /// <summary>
        /// The user enters values into the cells from <paramref name="address"/> on (a row of
        /// values per array), then Excel raises <see cref="Change"/> for the changed range.
        /// </summary>
        public void Enter(string address, params object[][] rows)
        {
            ExcelRange first = ExcelRange.Parse(this, address);
            int width = 0;
            for (int row = 0; row < rows.Length; row++)
            {
                for (int column = 0; column < rows[row].Length; column++)
                {
                    setValue(first.Row + row, first.Column + column, rows[row][column]);
                }
                width = Math.Max(width, rows[row].Length);
            }

            var handler = Change;
            if (handler != null)
            {
                handler(new ExcelRange(this, first.Row, first.Column, Math.Max(rows.Length, 1), Math.Max(width, 1)));
            }
        }

        /// <summary>Sets the number format of the cells of <paramref name="address"/>.</summary>
        public void SetNumberFormat(string address, string numberFormat)
        {
            ExcelRange range = ExcelRange.Parse(this, address);
            for (int row = range.Row; row < range.Row + range.Rows.Count; row++)
            {
                for (int column = range.Column; column < range.Column + range.Columns.Count; column++)
                {
                    _numberFormats[key(row, column)] = numberFormat;
                }
            }
        }

        /// <summary>The user selects the cells of <paramref name="address"/>; Excel raises <see cref="SelectionChange"/>.</summary>
        public void Select(string address)
        {
            Select(ExcelRange.Parse(this, address));
        }

        /// <summary>Excel selects the cells of <paramref name="range"/>; it raises <see cref="SelectionChange"/>.</summary>
        internal void Select(ExcelRange range)
        {
            _application.Selection = range;
            var handler = SelectionChange;
            if (handler != null)
            {
                handler(range);
            }
        }

        internal object GetValue(int row, int column)
        {
            object value;
            return _values.TryGetValue(key(row, column), out value) ? value : null;
        }

        internal string GetNumberFormat(int row, int column)
        {
            string numberFormat;
            return _numberFormats.TryGetValue(key(row, column), out numberFormat) ? numberFormat : "General";
        }

        private void setValue(int row, int column, object value)
        {
            // Excel keeps numbers (and dates) as doubles.
            if (value is int || value is long || value is decimal || value is float)
            {
                value = Convert.ToDouble(value);
            }
            else if (value is DateTime)
            {
                value = ((DateTime)value).ToOADate();
            }

            if (value == null)
            {
                _values.Remove(key(row, column));
            }
            else
            {
                _values[key(row, column)] = value;
            }
        }

        private static long key(int row, int column)
        {
            return (long)row * (ExcelRange.MAX_COLUMNS + 1) + column;
        }
    }
}
