using System;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows
{
    /// <summary>
    /// Cells of a property-grid row: a caption cell in column 0 and value cells in the other
    /// columns, either one per column or one spanning all value columns.
    /// </summary>
    internal sealed class PropertyGridCellFactory : ICellFactory
    {
        private readonly string _caption;
        private readonly Func<int, Cell> _createValueCell;
        private readonly bool _isSpanned;

        /// <param name="caption">Text of the caption cell.</param>
        /// <param name="createValueCell">Makes the value cell of a column; null leaves the caption spanning the row.</param>
        /// <param name="isSpanned">Whether one value cell spans all value columns.</param>
        public PropertyGridCellFactory(string caption, Func<int, Cell> createValueCell, bool isSpanned)
        {
            _caption = caption ?? string.Empty;
            _createValueCell = createValueCell;
            _isSpanned = isSpanned;
        }

        public Cell CreateCell(int columnIndex)
        {
            if (columnIndex == 0)
            {
                return new TextCell { Value = _caption };
            }
            if (_createValueCell == null || (_isSpanned && columnIndex > 1))
            {
                return null;
            }
            return _createValueCell(columnIndex);
        }
    }
}
