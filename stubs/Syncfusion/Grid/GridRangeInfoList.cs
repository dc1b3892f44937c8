// Stand-in for Syncfusion.Windows.Forms.Grid.GridRangeInfoList (Syncfusion.Grid.Windows): a list of
// cell ranges, such as the selected rows of a grid.

using System;
using System.Collections.Generic;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// A list of ranges.
    /// </summary>
    public sealed class GridRangeInfoList
    {
        private readonly List<GridRangeInfo> _ranges = new List<GridRangeInfo>();
        private readonly Func<int> _currentRow;
        private readonly Action _changed;

        /// <param name="currentRow">Gives the row of the owning grid's current cell, or -1.</param>
        /// <param name="changed">Called when the list changes.</param>
        internal GridRangeInfoList(Func<int> currentRow, Action changed)
        {
            _currentRow = currentRow;
            _changed = changed;
        }

        public int Count
        {
            get { return _ranges.Count; }
        }

        public GridRangeInfo this[int index]
        {
            get { return _ranges[index]; }
        }

        public void Clear()
        {
            _ranges.Clear();
            _changed();
        }

        /// <summary>
        /// The selected rows as ranges of adjacent rows, top to bottom.
        /// </summary>
        /// <param name="includeCurrentCell">When nothing is selected, the current cell's row counts as selected.</param>
        /// <param name="currentCellOnly">Only the current cell's row counts, whatever is selected.</param>
        public GridRangeInfoList GetSelectedRows(bool includeCurrentCell, bool currentCellOnly)
        {
            var rows = new SortedSet<int>();
            if (!currentCellOnly)
            {
                foreach (GridRangeInfo range in _ranges)
                {
                    for (int row = range.Top; range.IsRows && row <= range.Bottom; row++)
                        rows.Add(row);
                }
            }
            int currentRow = _currentRow();
            if ((currentCellOnly || (includeCurrentCell && rows.Count == 0)) && currentRow >= 0)
                rows.Add(currentRow);

            var result = new GridRangeInfoList(_currentRow, () => { });
            int top = -1;
            int bottom = -1;
            foreach (int row in rows)
            {
                if (top >= 0 && row == bottom + 1)
                {
                    bottom = row;
                    continue;
                }
                if (top >= 0)
                    result._ranges.Add(GridRangeInfo.Rows(top, bottom));
                top = bottom = row;
            }
            if (top >= 0)
                result._ranges.Add(GridRangeInfo.Rows(top, bottom));
            return result;
        }

        /// <summary>
        /// Whether a range of the list holds row <paramref name="rowIndex"/>.
        /// </summary>
        internal bool ContainsRow(int rowIndex)
        {
            return _ranges.Exists(r => r.IsRows && r.Top <= rowIndex && rowIndex <= r.Bottom);
        }

        /// <summary>
        /// Replaces the list with the rows from <paramref name="top"/> to <paramref name="bottom"/>.
        /// </summary>
        internal void SelectRows(int top, int bottom)
        {
            _ranges.Clear();
            _ranges.Add(GridRangeInfo.Rows(Math.Min(top, bottom), Math.Max(top, bottom)));
            _changed();
        }

        /// <summary>
        /// Adds row <paramref name="rowIndex"/>, or removes it when it is selected.
        /// </summary>
        internal void ToggleRow(int rowIndex)
        {
            if (!ContainsRow(rowIndex))
            {
                _ranges.Add(GridRangeInfo.Rows(rowIndex, rowIndex));
                _changed();
                return;
            }
            var kept = new List<GridRangeInfo>();
            foreach (GridRangeInfo range in _ranges)
            {
                if (!range.IsRows || rowIndex < range.Top || rowIndex > range.Bottom)
                {
                    kept.Add(range);
                    continue;
                }
                if (range.Top < rowIndex)
                    kept.Add(GridRangeInfo.Rows(range.Top, rowIndex - 1));
                if (rowIndex < range.Bottom)
                    kept.Add(GridRangeInfo.Rows(rowIndex + 1, range.Bottom));
            }
            _ranges.Clear();
            _ranges.AddRange(kept);
            _changed();
        }
    }
}
