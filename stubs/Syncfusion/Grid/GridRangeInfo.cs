// Stand-in for Syncfusion.Windows.Forms.Grid.GridRangeInfo (Syncfusion.Grid.Windows): a block of
// grid cells: whole rows, whole columns, or all cells.

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// A range of rows or columns.
    /// </summary>
    public sealed class GridRangeInfo
    {
        private GridRangeInfo(bool isRows, bool isCols, int top, int bottom, int left, int right)
        {
            IsRows = isRows;
            IsCols = isCols;
            Top = top;
            Bottom = bottom;
            Left = left;
            Right = right;
        }

        /// <summary>
        /// The whole column <paramref name="colIndex"/>.
        /// </summary>
        public static GridRangeInfo Col(int colIndex)
        {
            return new GridRangeInfo(false, true, 0, 0, colIndex, colIndex);
        }

        /// <summary>
        /// The whole rows from <paramref name="top"/> to <paramref name="bottom"/>.
        /// </summary>
        internal static GridRangeInfo Rows(int top, int bottom)
        {
            return new GridRangeInfo(true, false, top, bottom, 0, 0);
        }

        /// <summary>
        /// Whether the range is made of whole rows.
        /// </summary>
        public bool IsRows { get; private set; }

        internal bool IsCols { get; private set; }

        /// <summary>
        /// The first row of a row range.
        /// </summary>
        public int Top { get; private set; }

        /// <summary>
        /// The last row of a row range.
        /// </summary>
        public int Bottom { get; private set; }

        internal int Left { get; private set; }

        internal int Right { get; private set; }
    }
}
