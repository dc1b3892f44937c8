using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Buttons;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Visitors;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows
{
    /// <summary>
    /// A row of cells, one per grid column. The cells are made by the row's
    /// <see cref="ICellFactory"/> when the row joins a grid and whenever the grid gets a new
    /// column; a null cell means the cell on its left spans that column too.
    /// </summary>
    public class Row : RowBase
    {
        private readonly ICellFactory _cellFactory;
        private readonly List<Cell> _cells = new List<Cell>();
        private readonly ReadOnlyCollection<Cell> _readOnlyCells;

        /// <summary>Creates a row whose cells come from <paramref name="cellFactory"/>.</summary>
        public Row(ICellFactory cellFactory)
        {
            _cellFactory = cellFactory.EnsureArgumentNotNull(nameof(cellFactory));
            _readOnlyCells = new ReadOnlyCollection<Cell>(_cells);
        }

        /// <summary>Raised when the value of a cell changes (by the user or by setting the cell's value).</summary>
        public event EventHandler<CellValueChangedEventArgs> CellValueChanged;

        /// <summary>Raised while the user edits a cell, before the edit is committed.</summary>
        public event EventHandler<CellValueChangingEventArgs> CellValueChanging;

        /// <summary>Raised when the mouse wheel turns over a cell of the row or over its focused editor.</summary>
        public event EventHandler<CellMouseWheelEventArgs> CellMouseWheel;

        /// <summary>
        /// The cells, one entry per grid column; an entry is null where the cell on its left spans
        /// the column. Empty until the row is in a grid.
        /// </summary>
        public IList<Cell> Cells
        {
            get { return _readOnlyCells; }
        }

        /// <summary>The cell shown in the column at <paramref name="columnIndex"/> (itself or the cell spanning it).</summary>
        public Cell GetSpannedCell(int columnIndex)
        {
            if (columnIndex >= _cells.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(columnIndex), columnIndex, "The row has no such column.");
            }
            for (int index = columnIndex; index >= 0; index--)
            {
                if (_cells[index] != null)
                {
                    return _cells[index];
                }
            }
            return null;
        }

        /// <inheritdoc />
        public override void AcceptVisitor(RowIterationVisitor visitor)
        {
            visitor.VerifyArgumentNotNull(nameof(visitor));
            visitor.VisitRow(this);
        }

        /// <summary>Focuses the first shown editor of the row; false when the row has none.</summary>
        public override bool Focus()
        {
            if (Grid == null || !IsDisplayed)
            {
                return false;
            }
            foreach (var cell in _cells)
            {
                var hostCell = cell as ControlHostCell;
                if (hostCell != null && hostCell.Visible && hostCell.Control.Enabled && hostCell.DisplayControl)
                {
                    Grid.ScrollRowIntoView(this);
                    return hostCell.Focus();
                }
            }
            return false;
        }

        internal void RaiseCellValueChanged(Cell cell)
        {
            OnCellValueChanged(cell);
            CellValueChanged.InvokeEventHandler(this, new CellValueChangedEventArgs(cell.ColumnIndex, cell.Value));
        }

        internal void RaiseCellValueChanging(Cell cell)
        {
            CellValueChanging.InvokeEventHandler(this, new CellValueChangingEventArgs());
        }

        /// <summary>Raises <see cref="CellMouseWheel"/> for <paramref name="cell"/>; returns whether a handler used it.</summary>
        internal bool RaiseCellMouseWheel(Cell cell, int delta)
        {
            if (CellMouseWheel == null)
            {
                return false;
            }
            var args = new CellMouseWheelEventArgs(cell.ColumnIndex, delta);
            CellMouseWheel.InvokeEventHandler(this, args);
            return args.Handled;
        }

        /// <summary>Called for a cell value change before the event is raised.</summary>
        internal virtual void OnCellValueChanged(Cell cell)
        {
        }

        internal override void OnAttached(VerticalGridControl grid)
        {
            base.OnAttached(grid);
            foreach (var cell in _cells)
            {
                cell?.OnAdded(grid);
            }
            SyncCells(grid.Columns.Count);
        }

        internal override void OnDetaching(VerticalGridControl grid)
        {
            foreach (var cell in _cells)
            {
                cell?.OnRemoving(grid);
            }
            base.OnDetaching(grid);
        }

        /// <summary>Makes the row have one cell entry per column.</summary>
        internal void SyncCells(int columnCount)
        {
            var grid = Grid;
            while (_cells.Count > columnCount)
            {
                int last = _cells.Count - 1;
                var cell = _cells[last];
                _cells.RemoveAt(last);
                if (cell != null)
                {
                    if (grid != null)
                    {
                        cell.OnRemoving(grid);
                    }
                    cell.DisposeCell();
                }
            }
            while (_cells.Count < columnCount)
            {
                int columnIndex = _cells.Count;
                var cell = _cellFactory.CreateCell(columnIndex);
                _cells.Add(cell);
                if (cell != null)
                {
                    cell.ParentRow = this;
                    cell.ColumnIndex = columnIndex;
                    if (grid != null)
                    {
                        cell.OnAdded(grid);
                    }
                }
            }
        }

        internal override void LayoutContent(int[] columnLeft, int[] columnWidth)
        {
            int count = Math.Min(_cells.Count, columnLeft.Length);
            for (int index = 0; index < count; index++)
            {
                var cell = _cells[index];
                if (cell == null)
                {
                    continue;
                }
                int end = index + 1;
                while (end < count && _cells[end] == null)
                {
                    end++;
                }
                cell.ContentLeft = columnLeft[index];
                cell.ContentWidth = columnLeft[end - 1] + columnWidth[end - 1] - columnLeft[index];
            }
        }

        internal override int MeasureHeight()
        {
            int height = Grid.MinRowHeight;
            foreach (var cell in _cells)
            {
                if (cell != null && cell.Visible && cell.ContentWidth > 0)
                {
                    height = Math.Max(height, cell.GetPreferredHeight(cell.ContentWidth));
                }
            }
            return height;
        }

        internal override void ArrangeControls()
        {
            foreach (var cell in _cells)
            {
                cell?.ArrangeControl();
            }
        }

        internal override void CollectButtons(List<GridButton> buttons)
        {
            foreach (var cell in _cells)
            {
                if (cell != null && cell.Visible)
                {
                    cell.CollectButtons(buttons);
                }
            }
        }

        internal override GridElement GetTooltipElement(Point point)
        {
            foreach (var cell in _cells)
            {
                if (cell != null && cell.Visible && cell.Bounds.Contains(point))
                {
                    return string.IsNullOrEmpty(cell.Tooltip) ? this : cell;
                }
            }
            return this;
        }

        /// <summary>The shown cell at <paramref name="point"/> (client coordinates), or null.</summary>
        internal Cell GetCellAt(Point point)
        {
            foreach (var cell in _cells)
            {
                if (cell != null && cell.Visible && cell.Bounds.Contains(point))
                {
                    return cell;
                }
            }
            return null;
        }

        internal override void Paint(PaintEventArgs e)
        {
            var grid = Grid;
            var bounds = Bounds;
            using (var brush = new SolidBrush(GetPaintBackColor()))
            {
                e.Graphics.FillRectangle(brush, bounds);
            }

            using (var gridLinePen = new Pen(grid.GridLineColor))
            {
                for (int index = 0; index < _cells.Count; index++)
                {
                    var cell = _cells[index];
                    if (cell == null || cell.ContentWidth <= 0)
                    {
                        continue;
                    }
                    var cellRect = cell.ClientRectangle;
                    if (cell.Visible && e.ClipRectangle.IntersectsWith(cell.Bounds))
                    {
                        cell.OnPaint(e, cellRect);
                    }

                    int lastColumn = index + 1;
                    while (lastColumn < _cells.Count && _cells[lastColumn] == null)
                    {
                        lastColumn++;
                    }
                    if (grid.Columns[lastColumn - 1].HasGridLines)
                    {
                        e.Graphics.DrawLine(gridLinePen, cellRect.Right, bounds.Top, cellRect.Right, bounds.Bottom - 1);
                    }
                }
                e.Graphics.DrawLine(gridLinePen, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
            }
        }
    }
}
