// Stand-in for Syncfusion.Windows.Forms.Grid.GridBoundColumnsCollection (Syncfusion.Grid.Windows):
// the columns of a data-bound grid, in order; grid column i shows the column at position i - 1.

using System;
using System.Collections.Generic;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// The bound columns of a grid.
    /// </summary>
    public sealed class GridBoundColumnsCollection
    {
        private readonly List<GridBoundColumn> _columns = new List<GridBoundColumn>();
        private readonly Action _changed;

        internal GridBoundColumnsCollection(Action changed)
        {
            _changed = changed;
        }

        public int Count
        {
            get { return _columns.Count; }
        }

        public GridBoundColumn this[int index]
        {
            get { return _columns[index]; }
        }

        /// <summary>
        /// Appends <paramref name="column"/> and returns its position.
        /// </summary>
        public int Add(GridBoundColumn column)
        {
            _columns.Add(column);
            _changed();
            return _columns.Count - 1;
        }

        public void AddRange(GridBoundColumn[] columns)
        {
            _columns.AddRange(columns);
            _changed();
        }

        public void Clear()
        {
            _columns.Clear();
            _changed();
        }

        /// <summary>
        /// The position of <paramref name="column"/>, or -1.
        /// </summary>
        public int IndexOf(GridBoundColumn column)
        {
            return _columns.IndexOf(column);
        }
    }
}
