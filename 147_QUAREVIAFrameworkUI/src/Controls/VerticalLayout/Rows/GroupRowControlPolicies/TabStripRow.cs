using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.AdvancedTabbing;
using QUAREVIA.Framework.UI.Controls.AdvancedTabbing.TabStripItems;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Visitors;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows.GroupRowControlPolicies
{
    /// <summary>
    /// A row holding a strip of tabs across the whole grid width, e.g. to switch the rows below
    /// between buys and sells. The strip is a window hosted by the grid; the row forwards its
    /// items, its selection and its <see cref="TabSelected"/> event.
    /// </summary>
    public class TabStripRow : RowBase
    {
        private const int STRIP_TOP_SPACE = 4;

        private readonly TabStrip _tabStrip = new TabStrip { Visible = false };

        /// <summary>Creates a row with an empty strip.</summary>
        public TabStripRow()
        {
        }

        /// <summary>Raised when the user selects a tab.</summary>
        public event EventHandler<TabStripSelectEventArgs<TabStripItem>> TabSelected
        {
            add { _tabStrip.TabSelected += value; }
            remove { _tabStrip.TabSelected -= value; }
        }

        /// <summary>The selection state of the tabs.</summary>
        public TabContext TabContext
        {
            get { return _tabStrip.TabContext; }
        }

        /// <summary>The tabs, left to right.</summary>
        public Collection<TabStripItem> Items
        {
            get { return _tabStrip.Items; }
        }

        /// <summary>A tab row has nothing to visit.</summary>
        public override void AcceptVisitor(RowIterationVisitor visitor)
        {
        }

        internal override void OnAttached(VerticalGridControl grid)
        {
            base.OnAttached(grid);
            _tabStrip.Visible = false;
            grid.Controls.Add(_tabStrip);
        }

        internal override void OnDetaching(VerticalGridControl grid)
        {
            grid.Controls.Remove(_tabStrip);
            base.OnDetaching(grid);
        }

        internal override int MeasureHeight()
        {
            return Grid.MinRowHeight + STRIP_TOP_SPACE;
        }

        internal override void ArrangeControls()
        {
            var grid = Grid;
            if (grid == null)
            {
                return;
            }
            if (IsDisplayed)
            {
                var bounds = Bounds;
                _tabStrip.Bounds = new Rectangle(bounds.X, bounds.Y + STRIP_TOP_SPACE, bounds.Width, Math.Max(0, bounds.Height - STRIP_TOP_SPACE));
                _tabStrip.BackColor = GetPaintBackColor();
                _tabStrip.TabIndex = grid.NextTabIndex();
            }
            if (grid.IsHandleCreated)
            {
                _tabStrip.Visible = IsDisplayed;
            }
        }

        internal override void Paint(PaintEventArgs e)
        {
            using (var brush = new SolidBrush(GetPaintBackColor()))
            {
                e.Graphics.FillRectangle(brush, Bounds);
            }
        }
    }
}
