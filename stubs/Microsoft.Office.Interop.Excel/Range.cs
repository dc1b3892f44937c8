// Stand-in for Excel's Range interop interface (Microsoft.Office.Interop.Excel). Excel is a host
// program: only Excel implements this.

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// A cell or a block of cells.
    /// </summary>
    public interface Range
    {
        /// <summary>The number of the first row (from 1).</summary>
        int Row { get; }

        /// <summary>The number of the first column (from 1).</summary>
        int Column { get; }

        /// <summary>The rows of the range.</summary>
        Range Rows { get; }

        /// <summary>The columns of the range.</summary>
        Range Columns { get; }

        /// <summary>The number of items (cells, rows or columns) in the range.</summary>
        int Count { get; }

        /// <summary>
        /// Relative to this range: the cell at a row and column, or the range named by an address
        /// or spanned by two cells.
        /// </summary>
        dynamic this[object index1, object index2 = null] { get; }
    }
}
