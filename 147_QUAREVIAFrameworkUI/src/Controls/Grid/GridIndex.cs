using System;

namespace QUAREVIA.Framework.UI.Controls.Grid
{
    /// <summary>
    /// Coordinate of a cell in a grid: its column and its row. A value type with value equality, so
    /// it can be copied, adjusted in place (<c>index.Row -= 1</c>) and used as a dictionary key.
    /// </summary>
    [Serializable]
    public struct GridIndex : IEquatable<GridIndex>
    {
        /// <summary>The index of the first cell: column 0, row 0.</summary>
        public static readonly GridIndex Empty = new GridIndex(0, 0);

        private int _column;
        private int _row;

        /// <summary>Creates the index of the cell in <paramref name="column"/> and <paramref name="row"/>.</summary>
        public GridIndex(int column, int row)
        {
            _column = column;
            _row = row;
        }

        /// <summary>The column of the cell.</summary>
        public int Column
        {
            get { return _column; }
            set { _column = value; }
        }

        /// <summary>The row of the cell.</summary>
        public int Row
        {
            get { return _row; }
            set { _row = value; }
        }

        /// <summary>Two indices are equal when column and row are.</summary>
        public bool Equals(GridIndex other)
        {
            return _column == other._column && _row == other._row;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return obj is GridIndex && Equals((GridIndex)obj);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return unchecked((_column * 397) ^ _row);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return "(" + _column + ", " + _row + ")";
        }

        /// <summary>Value equality.</summary>
        public static bool operator ==(GridIndex left, GridIndex right)
        {
            return left.Equals(right);
        }

        /// <summary>Value inequality.</summary>
        public static bool operator !=(GridIndex left, GridIndex right)
        {
            return !left.Equals(right);
        }
    }
}
