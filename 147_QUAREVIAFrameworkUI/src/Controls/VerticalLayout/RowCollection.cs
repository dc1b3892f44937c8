using System.Collections;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Visitors;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout
{
    /// <summary>
    /// The rows of a grid, or the child rows of a row. Rows added to a collection that is in a grid
    /// join the grid at once, with all their child rows.
    /// </summary>
    public sealed class RowCollection : IEnumerable<RowBase>
    {
        private readonly List<RowBase> _rows = new List<RowBase>();
        private readonly RowBase _ownerRow;
        private readonly VerticalGridControl _ownerGrid;

        internal RowCollection(RowBase ownerRow)
        {
            _ownerRow = ownerRow;
        }

        internal RowCollection(VerticalGridControl ownerGrid)
        {
            _ownerGrid = ownerGrid;
        }

        /// <summary>Number of rows in the collection (child rows not counted).</summary>
        public int Count
        {
            get { return _rows.Count; }
        }

        /// <summary>The row at <paramref name="index"/>.</summary>
        public RowBase this[int index]
        {
            get { return _rows[index]; }
        }

        /// <summary>The row that holds the collection, or null for the top rows of a grid.</summary>
        internal RowBase OwnerRow
        {
            get { return _ownerRow; }
        }

        private VerticalGridControl Grid
        {
            get { return _ownerGrid ?? _ownerRow?.Grid; }
        }

        /// <summary>Appends a row.</summary>
        public void Add(RowBase row)
        {
            Insert(_rows.Count, row);
        }

        /// <summary>Appends rows, in order.</summary>
        public void AddRange(IEnumerable<RowBase> rows)
        {
            rows.VerifyArgumentNotNull(nameof(rows));

            var grid = Grid;
            grid?.SuspendGridLayout();
            try
            {
                foreach (var row in rows)
                {
                    Add(row);
                }
            }
            finally
            {
                grid?.ResumeGridLayout();
            }
        }

        /// <summary>Inserts a row at <paramref name="index"/>.</summary>
        public void Insert(int index, RowBase row)
        {
            row.VerifyArgumentNotNull(nameof(row));
            QUAREVIAUtils.VerifyArgument(row.Owner == null, "The row is already in a row collection.");
            QUAREVIAUtils.VerifyArgument(!isSelfOrAncestor(row), "A row cannot be nested in itself.");

            _rows.Insert(index, row);
            row.Owner = this;
            row.ParentRowBase = _ownerRow;

            var grid = Grid;
            if (grid != null)
            {
                row.Attach(grid);
                grid.PerformGridLayout();
            }
        }

        /// <summary>Removes a row (with its child rows). Returns false if the row is not in the collection.</summary>
        public bool Remove(RowBase row)
        {
            int index = _rows.IndexOf(row);
            if (index < 0)
            {
                return false;
            }
            var grid = Grid;
            grid?.BeginRowRemoval();
            try
            {
                row.Detach();
                _rows.RemoveAt(index);
                row.Owner = null;
                row.ParentRowBase = null;
            }
            finally
            {
                grid?.EndRowRemoval();
            }
            grid?.PerformGridLayout();
            return true;
        }

        /// <summary>Removes all rows.</summary>
        public void Clear()
        {
            var grid = Grid;
            grid?.BeginRowRemoval();
            try
            {
                foreach (var row in _rows)
                {
                    row.Detach();
                    row.Owner = null;
                    row.ParentRowBase = null;
                }
                _rows.Clear();
            }
            finally
            {
                grid?.EndRowRemoval();
            }
            grid?.PerformGridLayout();
        }

        /// <summary>
        /// Visits every row of the collection and all their child rows, in the order they are shown
        /// (a row before its children), including hidden rows and rows of collapsed groups.
        /// </summary>
        public void IterateForward(RowIterationVisitor visitor)
        {
            visitor.VerifyArgumentNotNull(nameof(visitor));

            // A copy, so a visitor may change the collection it walks.
            foreach (var row in _rows.ToArray())
            {
                row.AcceptVisitor(visitor);
                row.ChildRows.IterateForward(visitor);
            }
        }

        /// <inheritdoc />
        public IEnumerator<RowBase> GetEnumerator()
        {
            return _rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private bool isSelfOrAncestor(RowBase row)
        {
            for (var current = _ownerRow; current != null; current = current.ParentRowBase)
            {
                if (ReferenceEquals(current, row))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
