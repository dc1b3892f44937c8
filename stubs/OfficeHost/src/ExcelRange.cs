// Stand-in for Excel itself, the Office host program the Excel2IC add-in runs in (not rebuilt): a
// block of cells of a worksheet of the in-memory Excel.

using System;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Excel;

namespace OfficeHostStandIn
{
    /// <summary>
    /// A block of cells. Indexed by a row and a column (from 1, relative to the block), by an
    /// address ("B2", "A1:C10", "$A$1"), or by two cells (the block they span). A single cell has
    /// its value (<see cref="Value2"/>: a double, a string or null) and its number format.
    /// </summary>
    public sealed class ExcelRange : Range
    {
        /// <summary>Excel's number of rows of a sheet.</summary>
        public const int MAX_ROWS = 1048576;

        /// <summary>Excel's number of columns of a sheet.</summary>
        public const int MAX_COLUMNS = 16384;

        private static readonly Regex Address = new Regex(@"^\$?([A-Z]{1,3})\$?(\d+)(?::\$?([A-Z]{1,3})\$?(\d+))?$", RegexOptions.IgnoreCase);

        private readonly ExcelWorksheet _sheet;
        private readonly int _height;
        private readonly int _width;
        private readonly int _count;

        internal ExcelRange(ExcelWorksheet sheet, int row, int column, int height, int width)
            : this(sheet, row, column, height, width, height * width)
        {
        }

        private ExcelRange(ExcelWorksheet sheet, int row, int column, int height, int width, int count)
        {
            _sheet = sheet;
            Row = row;
            Column = column;
            _height = height;
            _width = width;
            _count = count;
        }

        /// <inheritdoc />
        public int Row { get; private set; }

        /// <inheritdoc />
        public int Column { get; private set; }

        /// <inheritdoc />
        public Range Rows
        {
            get { return new ExcelRange(_sheet, Row, Column, _height, _width, _height); }
        }

        /// <inheritdoc />
        public Range Columns
        {
            get { return new ExcelRange(_sheet, Row, Column, _height, _width, _width); }
        }

        /// <inheritdoc />
        public int Count
        {
            get { return _count; }
        }

        /// <summary>The value of the first cell.</summary>
        public object Value2
        {
            get { return _sheet.GetValue(Row, Column); }
        }

        /// <summary>The number format of the first cell.</summary>
        public string NumberFormat
        {
            get { return _sheet.GetNumberFormat(Row, Column); }
        }

        /// <summary>The cell that Ctrl+arrow reaches from the first cell, indexed by the direction.</summary>
        public ExcelRangeEnd End
        {
            get { return new ExcelRangeEnd(this); }
        }

        /// <inheritdoc />
        public dynamic this[object index1, object index2 = null]
        {
            get
            {
                var cell1 = index1 as ExcelRange;
                var cell2 = index2 as ExcelRange;
                if (cell1 != null && cell2 != null)
                {
                    int top = Math.Min(cell1.Row, cell2.Row);
                    int left = Math.Min(cell1.Column, cell2.Column);
                    int bottom = Math.Max(cell1.Row + cell1._height, cell2.Row + cell2._height) - 1;
                    int right = Math.Max(cell1.Column + cell1._width, cell2.Column + cell2._width) - 1;
                    return new ExcelRange(_sheet, top, left, bottom - top + 1, right - left + 1);
                }

                var address = index1 as string;
                if (address != null && (index2 == null || index2 == Missing.Value))
                {
                    return Parse(_sheet, address);
                }

                int row = Convert.ToInt32(index1, CultureInfo.InvariantCulture);
                int column = Convert.ToInt32(index2, CultureInfo.InvariantCulture);
                return new ExcelRange(_sheet, Row + row - 1, Column + column - 1, 1, 1);
            }
        }

        /// <summary>Excel selects these cells, as the user selects them (<see cref="ExcelWorksheet.Select(string)"/>).</summary>
        public void Select()
        {
            _sheet.Select(this);
        }

        /// <summary>The cells of an address of <paramref name="sheet"/>; a wrong address throws.</summary>
        public static ExcelRange Parse(ExcelWorksheet sheet, string address)
        {
            Match match = Address.Match(address.Trim());
            if (!match.Success)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a cell address.", address));
            }

            int row = int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
            int column = columnNumber(match.Groups[1].Value);
            if (!match.Groups[3].Success)
            {
                return new ExcelRange(sheet, row, column, 1, 1);
            }

            int row2 = int.Parse(match.Groups[4].Value, CultureInfo.InvariantCulture);
            int column2 = columnNumber(match.Groups[3].Value);
            return new ExcelRange(sheet, Math.Min(row, row2), Math.Min(column, column2), Math.Abs(row2 - row) + 1, Math.Abs(column2 - column) + 1);
        }

        internal ExcelRange EndDown()
        {
            // From a filled cell: the last filled cell before an empty one; from an empty cell: the
            // next filled cell; the sheet's last row when there is none.
            bool filled = _sheet.GetValue(Row, Column) != null;
            int row = Row;
            while (row < MAX_ROWS)
            {
                bool nextFilled = _sheet.GetValue(row + 1, Column) != null;
                if (filled ? !nextFilled : nextFilled)
                {
                    return new ExcelRange(_sheet, filled ? row : row + 1, Column, 1, 1);
                }
                row++;
                if (!filled && row - Row > 65536)
                {
                    break;
                }
            }
            return new ExcelRange(_sheet, MAX_ROWS, Column, 1, 1);
        }

        private static int columnNumber(string letters)
        {
            int number = 0;
            foreach (char letter in letters.ToUpperInvariant())
            {
                number = number * 26 + (letter - 'A' + 1);
            }
            return number;
        }
    }
}
