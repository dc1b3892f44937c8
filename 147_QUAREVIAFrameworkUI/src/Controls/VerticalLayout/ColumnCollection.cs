using System.Collections;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout
{
    /// <summary>
    /// The columns of a <see cref="VerticalGridControl"/>. Adding or removing a column adds or
    /// removes the matching cell in every row of the grid.
    /// </summary>
    public sealed class ColumnCollection : IEnumerable<Column>
    {
        private readonly List<Column> _columns = new List<Column>();
        private readonly VerticalGridControl _grid;

        internal ColumnCollection(VerticalGridControl grid)
        {
            _grid = grid;
        }

        /// <summary>Number of columns.</summary>
        public int Count
        {
            get { return _columns.Count; }
        }

        /// <summary>The column at <paramref name="index"/>.</summary>
        public Column this[int index]
        {
            get { return _columns[index]; }
        }

        /// <summary>Appends a column.</summary>
        public void Add(Column column)
        {
            column.VerifyArgumentNotNull(nameof(column));
            QUAREVIAUtils.VerifyArgument(column.Grid == null, "The column already belongs to a grid.");

            column.Grid = _grid;
            _columns.Add(column);
            _grid.OnColumnsChanged();
        }

        /// <summary>Removes the column at <paramref name="index"/>.</summary>
        public void RemoveAt(int index)
        {
            var column = _columns[index];
            _columns.RemoveAt(index);
            column.Grid = null;
            _grid.OnColumnsChanged();
        }

        /// <inheritdoc />
        public IEnumerator<Column> GetEnumerator()
        {
            return _columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
