/*
 * Draws a horizontal row of tabs and turns left clicks and the Left/Right keys into a selection.
 * Each item's GetPreferredSize sets the tab's width. layoutTabs turns those widths into
 * rectangles, and both painting and hit testing use them, so a click is tested against the same
 * layout that was drawn. The selected index lives in the strip's own TabContext. Changes to that
 * context and to the item collection both trigger a repaint. TabSelected is raised only from
 * select.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.AdvancedTabbing.TabStripItems;

namespace QUAREVIA.Framework.UI.Controls.AdvancedTabbing
{
    /// <summary>
    /// A row of tabs laid out from the left. Clicking an enabled tab (or Left/Right while the
    /// strip has the focus) selects it in <see cref="TabContext"/> and raises
    /// <see cref="TabSelected"/>; setting the context's index from code only repaints.
    /// The selected tab is drawn in the back colour with a frame open at the bottom; the others
    /// in a darker shade, over a base line.
    /// </summary>
    public class TabStrip : Control
    {
        /// <summary>
        /// Gap in pixels after each tab. Both layout and preferred size add it, so a tab 60 pixels
        /// wide moves the next tab 62 pixels to the right.
        /// </summary>
        private const int TabSpacing = 2;

        /// <summary>
        /// The strip creates and owns this context and exposes it read-only, so callers change the
        /// selection through its SelectedIndex and cannot replace the context.
        /// </summary>
        private readonly TabContext _tabContext = new TabContext();
        /// <summary>
        /// Observable so that adding, removing or replacing tabs through Items repaints the strip.
        /// Changing a tab's Text or Enabled raises nothing here.
        /// </summary>
        private readonly ObservableCollection<TabStripItem> _items = new ObservableCollection<TabStripItem>();

        public TabStrip()
        {
            // Everything is drawn in OnPaint through a double buffer. ResizeRedraw is needed
            // because tab heights follow ClientSize.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            _tabContext.SelectedIndexChanged += (sender, e) => Invalidate();
            _items.CollectionChanged += (sender, e) => Invalidate();
        }

        /// <summary>Raised when the user selects a tab.</summary>
        public event EventHandler<TabStripSelectEventArgs<TabStripItem>> TabSelected;

        /// <summary>The selection state of the tabs.</summary>
        public TabContext TabContext
        {
            get { return _tabContext; }
        }

        /// <summary>The tabs, left to right.</summary>
        public Collection<TabStripItem> Items
        {
            get { return _items; }
        }

        protected override Size DefaultSize
        {
            get { return new Size(200, 22); }
        }

        /// <summary>
        /// Width is the sum of every tab plus its gap, including the gap after the last tab. Height
        /// is the tallest tab, but never less than the font, plus one row for the base line. Two
        /// tabs 60 and 80 wide with no padding give a width of 62 + 82 = 144.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            using (Graphics g = CreateGraphics())
            {
                int width = 0, height = 0;
                foreach (TabStripItem item in _items)
                {
                    Size size = item.GetPreferredSize(g, Font);
                    width += size.Width + TabSpacing;
                    height = Math.Max(height, size.Height);
                }
                return new Size(width + Padding.Horizontal, Math.Max(height, Font.Height) + 1 + Padding.Vertical);
            }
        }

        /// <summary>
        /// Places tabs left to right from Padding.Left. Each is as wide as its preferred size and
        /// as tall as the padded client area. Widths 60 and 80 with Padding.Left 0 give tabs at x 0
        /// and x 62.
        /// </summary>
        private Rectangle[] layoutTabs(Graphics g)
        {
            Rectangle[] bounds = new Rectangle[_items.Count];
            int x = Padding.Left;
            int top = Padding.Top;
            int height = Math.Max(0, ClientSize.Height - Padding.Vertical);
            for (int i = 0; i < _items.Count; i++)
            {
                Size size = _items[i].GetPreferredSize(g, Font);
                bounds[i] = new Rectangle(x, top, size.Width, height);
                x += size.Width + TabSpacing;
            }
            return bounds;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // The parent's colour fills the space around the tabs so it blends into the
            // surrounding form. Only the selected tab is filled with this control's BackColor.
            Color back = Parent != null ? Parent.BackColor : BackColor;
            using (SolidBrush brush = new SolidBrush(back))
                g.FillRectangle(brush, ClientRectangle);

            Rectangle[] tabs = layoutTabs(g);
            int baseLine = ClientSize.Height - 1;
            Color frame = SystemColors.ControlDark;
            Color inactive = Utility.ColorUtilities.ChangeBrightness(BackColor, -8);

            using (Pen framePen = new Pen(frame))
            {
                g.DrawLine(framePen, 0, baseLine, ClientSize.Width, baseLine);
                for (int i = 0; i < tabs.Length; i++)
                {
                    bool selected = i == _tabContext.SelectedIndex;
                    Rectangle tab = tabs[i];
                    // Unselected tabs start two pixels lower, so the selected tab appears raised
                    // above them.
                    if (!selected)
                        tab = Rectangle.FromLTRB(tab.Left, tab.Top + 2, tab.Right, tab.Bottom);
                    using (SolidBrush fill = new SolidBrush(selected ? BackColor : inactive))
                        g.FillRectangle(fill, tab.Left, tab.Top, tab.Width, tab.Height);

                    g.DrawLine(framePen, tab.Left, tab.Bottom, tab.Left, tab.Top);
                    g.DrawLine(framePen, tab.Left, tab.Top, tab.Right, tab.Top);
                    g.DrawLine(framePen, tab.Right, tab.Top, tab.Right, tab.Bottom);
                    if (selected)
                    {
                        // Redrawing the base line under the selected tab in BackColor opens the
                        // tab into the content below. One pixel of frame is left at each side.
                        using (Pen open = new Pen(BackColor))
                            g.DrawLine(open, tab.Left + 1, baseLine, tab.Right - 1, baseLine);
                    }

                    _items[i].PaintFace(g, tab, Font, ForeColor, selected);
                    // The focus rectangle is drawn only on the selected tab, and only while the
                    // strip has the focus and focus cues are shown.
                    if (selected && Focused && ShowFocusCues)
                    {
                        Rectangle focus = tab;
                        focus.Inflate(-3, -3);
                        System.Windows.Forms.ControlPaint.DrawFocusRectangle(g, focus);
                    }
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only the left button selects. The first rectangle that contains the point wins, and
            // a click between tabs or past the last tab does nothing.
            if (e.Button != MouseButtons.Left)
                return;
            using (Graphics g = CreateGraphics())
            {
                Rectangle[] tabs = layoutTabs(g);
                for (int i = 0; i < tabs.Length; i++)
                {
                    if (tabs[i].Contains(e.Location))
                    {
                        select(i);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Left and Right are navigation keys the form would otherwise consume. Reporting them as
        /// input keys delivers them to OnKeyDown.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            return key == Keys.Left || key == Keys.Right || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            int step = e.KeyCode == Keys.Left ? -1 : e.KeyCode == Keys.Right ? 1 : 0;
            if (step == 0)
                return;
            // Walks from the selected tab in the key's direction to the nearest enabled tab,
            // skipping disabled ones, and stops at either end without wrapping. With nothing
            // selected (-1), Right starts at tab 0, while Left finds nothing.
            for (int i = _tabContext.SelectedIndex + step; i >= 0 && i < _items.Count; i += step)
            {
                if (_items[i].Enabled)
                {
                    select(i);
                    break;
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Focus changes repaint the strip so the focus rectangle appears or disappears.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        /// <summary>
        /// Shared by the mouse and keyboard paths. It ignores disabled tabs and the tab already
        /// selected, so TabSelected is raised only for a real change. The context is updated first,
        /// which already repaints.
        /// </summary>
        private void select(int index)
        {
            TabStripItem item = _items[index];
            if (!item.Enabled || _tabContext.SelectedIndex == index)
                return;
            _tabContext.SelectedIndex = index;
            EventHandler<TabStripSelectEventArgs<TabStripItem>> handler = TabSelected;
            if (handler != null)
                handler(this, new TabStripSelectEventArgs<TabStripItem>(item, index));
        }
    }
}
