using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Buttons;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout
{
    /// <summary>
    /// A cell of a <see cref="Row"/>: the part of the row under one column (or, when the cells to
    /// its right are null, under several columns). The grid paints it and passes it the mouse; a
    /// change of its value is reported by the row's <see cref="Row.CellValueChanged"/>.
    /// </summary>
    public abstract class Cell : GridElement
    {
        private static readonly Padding DefaultPadding = new Padding(4, 2, 4, 2);

        private Padding _padding = DefaultPadding;
        private ContentAlignment _contentAlignment = ContentAlignment.MiddleLeft;

        /// <summary>The value shown and edited by the cell.</summary>
        public abstract object Value { get; set; }

        /// <summary>The row the cell belongs to.</summary>
        public Row ParentRow { get; internal set; }

        /// <inheritdoc />
        public override VerticalGridControl Grid
        {
            get { return ParentRow?.Grid; }
        }

        /// <inheritdoc />
        public override Rectangle Bounds
        {
            get
            {
                var grid = Grid;
                if (grid == null || ParentRow == null || !ParentRow.IsDisplayed)
                {
                    return Rectangle.Empty;
                }
                return grid.ContentToClient(ContentBounds);
            }
        }

        /// <inheritdoc />
        public override Rectangle ClientRectangle
        {
            get
            {
                var bounds = Bounds;
                // The right and bottom pixel lines are the grid lines of the cell.
                return bounds.IsEmpty ? bounds : new Rectangle(bounds.X, bounds.Y, System.Math.Max(0, bounds.Width - 1), System.Math.Max(0, bounds.Height - 1));
            }
        }

        /// <summary>Space between the cell's grid lines and its content.</summary>
        public Padding Padding
        {
            get { return _padding; }
            set
            {
                _padding = value;
                Grid?.PerformGridLayout();
            }
        }

        /// <summary>Where the content is placed inside the cell.</summary>
        public ContentAlignment ContentAlignment
        {
            get { return _contentAlignment; }
            set
            {
                _contentAlignment = value;
                Grid?.PerformGridLayout();
            }
        }

        /// <summary>Index of the (first) column the cell is in.</summary>
        internal int ColumnIndex { get; set; }

        /// <summary>Left edge of the cell in content coordinates.</summary>
        internal int ContentLeft { get; set; }

        /// <summary>Width of the cell including the columns it spans.</summary>
        internal int ContentWidth { get; set; }

        /// <summary>Rectangle of the cell in grid content coordinates.</summary>
        internal Rectangle ContentBounds
        {
            get
            {
                var rowBounds = ParentRow.ContentBounds;
                return new Rectangle(ContentLeft, rowBounds.Y, ContentWidth, rowBounds.Height);
            }
        }

        /// <summary>The cell's tooltip, or its row's tooltip when the cell has none.</summary>
        internal string EffectiveTooltip
        {
            get { return !string.IsNullOrEmpty(Tooltip) ? Tooltip : ParentRow?.Tooltip; }
        }

        /// <summary>Pixels by which the content of a caption cell is indented.</summary>
        internal int IndentPixels
        {
            get
            {
                var grid = Grid;
                return grid == null || ParentRow == null || ColumnIndex != 0 ? 0 : (int)ParentRow.HeaderIndent * grid.IndentWidth;
            }
        }

        /// <summary>The colour the cell background is painted with.</summary>
        protected virtual Color PaintBackColor
        {
            get
            {
                if (!BackColor.IsEmpty)
                {
                    return BackColor;
                }
                return ParentRow != null ? ParentRow.GetPaintBackColor() : SystemColors.Window;
            }
        }

        /// <summary>
        /// Makes this the focused cell of the grid (leaving the previous one) and scrolls it into
        /// view. Returns false if the cell is not shown in a grid.
        /// </summary>
        public bool Focus()
        {
            var grid = Grid;
            if (grid == null || !ParentRow.IsDisplayed || !Visible)
            {
                return false;
            }
            grid.FocusCell(this);
            return true;
        }

        /// <summary>Shows the cell's tooltip at once, below the cell.</summary>
        public void ShowTooltip()
        {
            Grid?.ShowCellTooltip(this);
        }

        /// <summary>Hides a tooltip shown by <see cref="ShowTooltip"/>.</summary>
        public void HideTooltip()
        {
            Grid?.HideCellTooltip();
        }

        /// <summary>Called when the cell joins a grid.</summary>
        protected internal virtual void OnAdded(VerticalGridControl grid)
        {
        }

        /// <summary>Called before the cell leaves a grid.</summary>
        protected internal virtual void OnRemoving(VerticalGridControl grid)
        {
        }

        /// <summary>Paints the cell into <paramref name="cellRect"/> (grid client coordinates).</summary>
        protected internal virtual void OnPaint(PaintEventArgs e, Rectangle cellRect)
        {
            using (var brush = new SolidBrush(PaintBackColor))
            {
                e.Graphics.FillRectangle(brush, cellRect);
            }
        }

        /// <summary>Called when the cell becomes the focused cell of the grid.</summary>
        protected internal virtual void DoEnter()
        {
        }

        /// <summary>Called when another cell becomes the focused cell of the grid.</summary>
        protected internal virtual void OnLeave()
        {
        }

        /// <summary>Called when the cell is clicked.</summary>
        protected internal virtual void OnMouseClick(MouseEventArgs e)
        {
        }

        /// <summary>Reports the cell's current value through the row's CellValueChanged.</summary>
        protected void OnValueChanged()
        {
            ParentRow?.RaiseCellValueChanged(this);
        }

        /// <summary>Reports an edit in progress through the row's CellValueChanging.</summary>
        protected void OnValueChanging()
        {
            ParentRow?.RaiseCellValueChanging(this);
        }

        /// <summary>Height the cell needs at the given width.</summary>
        internal virtual int GetPreferredHeight(int width)
        {
            var grid = Grid;
            int fontHeight = grid != null ? grid.Font.Height : Control.DefaultFont.Height;
            return fontHeight + Padding.Vertical + 2;
        }

        /// <summary>Places (or hides) the window the cell hosts, if any.</summary>
        internal virtual void ArrangeControl()
        {
        }

        /// <summary>Adds the painted buttons of the cell to <paramref name="buttons"/>.</summary>
        internal virtual void CollectButtons(List<GridButton> buttons)
        {
        }

        /// <summary>Frees what the cell holds when it is dropped for good.</summary>
        internal virtual void DisposeCell()
        {
        }

        internal override void OnTooltipChanged()
        {
            base.OnTooltipChanged();
            Grid?.OnElementTooltipChanged(this);
        }

        internal override void OnVisibleChanged()
        {
            ArrangeControl();
            Invalidate();
            Grid?.PerformGridLayout();
        }
    }
}
