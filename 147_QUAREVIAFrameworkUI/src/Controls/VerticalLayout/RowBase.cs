using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Buttons;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Visitors;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout
{
    /// <summary>
    /// A row of a <see cref="VerticalGridControl"/>. Every row can hold child rows, which are shown
    /// below it (for group rows only while the group is expanded). A row is in a grid once it, or
    /// the row it is nested in, has been added to <see cref="VerticalGridControl.Rows"/>.
    /// </summary>
    public abstract class RowBase : GridElement
    {
        private readonly RowCollection _childRows;
        private readonly Guid _id = Guid.NewGuid();
        private VerticalGridControl _grid;
        private uint _headerIndent;

        /// <summary>Creates a row with no children.</summary>
        protected RowBase()
        {
            _childRows = new RowCollection(this);
        }

        /// <summary>The rows nested under this row.</summary>
        public RowCollection ChildRows
        {
            get { return _childRows; }
        }

        /// <summary>Name of the row, used by callers to tell rows apart (e.g. in saved settings).</summary>
        public string Name { get; set; }

        /// <summary>Any object the caller keeps with the row.</summary>
        public object Tag { get; set; }

        /// <summary>Identity of the row that stays the same for its whole life.</summary>
        public Guid Id
        {
            get { return _id; }
        }

        /// <inheritdoc />
        public override VerticalGridControl Grid
        {
            get { return _grid; }
        }

        /// <inheritdoc />
        public override Rectangle Bounds
        {
            get { return _grid == null || !IsDisplayed ? Rectangle.Empty : _grid.ContentToClient(ContentBounds); }
        }

        /// <inheritdoc />
        public override Rectangle ClientRectangle
        {
            get
            {
                var bounds = Bounds;
                // The bottom pixel line is the grid line between this row and the next.
                return bounds.IsEmpty ? bounds : new Rectangle(bounds.X, bounds.Y, bounds.Width, Math.Max(0, bounds.Height - 1));
            }
        }

        /// <summary>Row that holds this row in its <see cref="ChildRows"/>, or null for a top row.</summary>
        internal RowBase ParentRowBase { get; set; }

        /// <summary>Collection the row is in.</summary>
        internal RowCollection Owner { get; set; }

        /// <summary>Nesting depth: 0 for rows directly in the grid.</summary>
        internal int Level { get; set; }

        /// <summary>True while the row takes space in the grid (it and all its parents are shown and expanded).</summary>
        internal bool IsDisplayed { get; set; }

        /// <summary>Rectangle in grid content coordinates (not scrolled).</summary>
        internal Rectangle ContentBounds { get; set; }

        /// <summary>Indent level of the row's caption, set by <see cref="RowIndentPlacer"/>.</summary>
        internal uint HeaderIndent
        {
            get { return _headerIndent; }
            set
            {
                if (_headerIndent == value)
                {
                    return;
                }
                _headerIndent = value;
                Invalidate();
            }
        }

        /// <summary>Whether the child rows are shown below the row.</summary>
        internal virtual bool AreChildRowsShown
        {
            get { return true; }
        }

        /// <summary>
        /// Moves the keyboard focus to the row (to its first editable cell where it has one) and
        /// scrolls it into view. Returns false when the row has nothing that can take the focus.
        /// </summary>
        public virtual bool Focus()
        {
            if (_grid == null || !IsDisplayed)
            {
                return false;
            }
            _grid.ScrollRowIntoView(this);
            return true;
        }

        /// <summary>Calls the visitor method that matches the type of the row.</summary>
        public abstract void AcceptVisitor(RowIterationVisitor visitor);

        /// <summary>Called when the row (or a row it is nested in) is added to a grid.</summary>
        internal virtual void OnAttached(VerticalGridControl grid)
        {
        }

        /// <summary>Called before the row (or a row it is nested in) leaves the grid.</summary>
        internal virtual void OnDetaching(VerticalGridControl grid)
        {
        }

        /// <summary>Computes the positions of the row's parts in the given row rectangle (content coordinates).</summary>
        internal virtual void LayoutContent(int[] columnLeft, int[] columnWidth)
        {
        }

        /// <summary>Height the row needs, given the layout done by <see cref="LayoutContent"/>.</summary>
        internal abstract int MeasureHeight();

        /// <summary>Paints the row.</summary>
        internal abstract void Paint(PaintEventArgs e);

        /// <summary>Places (or hides) the windows the row hosts.</summary>
        internal virtual void ArrangeControls()
        {
        }

        /// <summary>Adds the painted buttons of the row to <paramref name="buttons"/>.</summary>
        internal virtual void CollectButtons(List<GridButton> buttons)
        {
        }

        /// <summary>The element whose tooltip applies at <paramref name="point"/> (client coordinates).</summary>
        internal virtual GridElement GetTooltipElement(Point point)
        {
            return this;
        }

        /// <summary>Handles a press of the left mouse button at <paramref name="point"/> (client coordinates).</summary>
        internal virtual void OnMouseDown(Point point)
        {
        }

        /// <summary>Handles a double click at <paramref name="point"/> (client coordinates).</summary>
        internal virtual void OnMouseDoubleClick(Point point)
        {
        }

        /// <summary>Colour the row is painted with.</summary>
        internal Color GetPaintBackColor()
        {
            if (!BackColor.IsEmpty)
            {
                return BackColor;
            }
            return _grid != null ? _grid.BackColor : SystemColors.Window;
        }

        internal void Attach(VerticalGridControl grid)
        {
            _grid = grid;
            OnAttached(grid);
            foreach (RowBase child in _childRows)
            {
                child.Attach(grid);
            }
        }

        internal void Detach()
        {
            var grid = _grid;
            if (grid == null)
            {
                return;
            }
            foreach (RowBase child in _childRows)
            {
                child.Detach();
            }
            OnDetaching(grid);
            grid.OnRowDetaching(this);
            IsDisplayed = false;
            _grid = null;
        }

        internal override void OnTooltipChanged()
        {
            base.OnTooltipChanged();
            _grid?.OnElementTooltipChanged(this);
        }

        internal override void OnVisibleChanged()
        {
            base.OnVisibleChanged();
            _grid?.RaiseRowStateChanged(this, false);
        }
    }
}
