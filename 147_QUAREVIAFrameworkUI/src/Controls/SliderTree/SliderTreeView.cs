/*
 * Self-painted, scrollable check-box tree over a graph of SliderTreeNode objects. Structural,
 * expansion and font changes, and any Refresh, go through OnNodesChanged. It flattens the visible,
 * expanded part of the tree into _visibleRows and sets the scroll height. Painting, hit-testing
 * and keyboard navigation all work on row indexes into that list, turned into pixels through
 * RowHeight and AutoScrollPosition. Mouse and Space toggles go through toggleCheck, which spreads
 * the new state down the subtree and up the ancestors before raising the event.
 * BeginUpdate/EndUpdate nest and defer the flattening until the outermost EndUpdate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.Theming;

namespace QUAREVIA.Framework.UI.Controls.SliderTree
{
    /// <summary>
    /// Self-painted check-box tree used to browse and pick categories.
    /// <list type="bullet">
    /// <item>Each row shows an expand glyph (when the node has visible children), a check box
    /// (unless the node hides it) and the node text; grayed-out nodes are dimmed, and hidden
    /// altogether unless <see cref="ShowGrayedOutNodes"/> is set.</item>
    /// <item>Checking a node checks all its descendants, and a parent whose checkable children
    /// are all checked becomes checked; unchecking a node unchecks its descendants and its
    /// ancestors. Only user toggles raise <see cref="NodeCheckStateChanged"/>.</item>
    /// <item><see cref="GetCheckedCategoriesForSearch"/> returns the ids of the topmost checked
    /// nodes: a checked node stands for its whole subtree.</item>
    /// <item>With no visible node the view shows <see cref="EmptyBrowserText"/>.</item>
    /// </list>
    /// Keys: Up/Down move, Left/Right collapse/expand, Space toggles the check box.
    /// </summary>
    [DefaultEvent("NodeCheckStateChanged")]
    public class SliderTreeView : ScrollableControl
    {
        /// <summary>
        /// Horizontal offset per tree level in pixels; a node at level 2 has its glyph at x = 4 + 2
        /// × 16 = 36.
        /// </summary>
        private const int Indent = 16;
        /// <summary>
        /// Side of the square expand glyph; the check box starts 5 px to the right of it.
        /// </summary>
        private const int GlyphSize = 9;
        /// <summary>
        /// Added to Font.Height for each row, so a 13 px font gives 17 px rows.
        /// </summary>
        private const int RowPadding = 4;

        private readonly List<SliderTreeNode> _rootNodes = new List<SliderTreeNode>();
        private readonly ReadOnlyCollection<SliderTreeNode> _readOnlyRootNodes;
        /// <summary>
        /// Rows currently shown, in display order: a pre-order walk over nodes that pass isVisible,
        /// descending only into expanded ones. Every row index in this class indexes this list.
        /// </summary>
        private readonly List<SliderTreeNode> _visibleRows = new List<SliderTreeNode>();
        private string _emptyBrowserText = string.Empty;
        private bool _showGrayedOutNodes;
        /// <summary>
        /// Nesting depth of BeginUpdate calls; while it is above zero, OnNodesChanged does nothing.
        /// </summary>
        private int _updateCount;
        /// <summary>
        /// Node holding the keyboard cursor, or null; dropped when it leaves _visibleRows or on
        /// Clear.
        /// </summary>
        private SliderTreeNode _focusedNode;

        public SliderTreeView()
        {
            // Selectable lets the control take focus and receive keys. AutoScroll makes the
            // AutoScrollMinSize set in OnNodesChanged drive the vertical scroll bar.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
                     ControlStyles.Selectable, true);
            _readOnlyRootNodes = _rootNodes.AsReadOnly();
            AutoScroll = true;
            BackColor = Color.White;
            TabStop = true;
        }

        /// <summary>Raised when the user checks or unchecks a node.</summary>
        public event EventHandler<NodeCheckEventArgs> NodeCheckStateChanged;

        public IList<SliderTreeNode> RootNodes
        {
            get { return _readOnlyRootNodes; }
        }

        /// <summary>Text shown in the middle of the view while no node is visible.</summary>
        [DefaultValue("")]
        [Localizable(true)]
        public string EmptyBrowserText
        {
            get { return _emptyBrowserText; }
            set
            {
                _emptyBrowserText = value ?? string.Empty;
                Invalidate();
            }
        }

        /// <summary>Whether grayed-out nodes are shown (dimmed) rather than hidden.</summary>
        [DefaultValue(false)]
        public bool ShowGrayedOutNodes
        {
            get { return _showGrayedOutNodes; }
            set
            {
                if (_showGrayedOutNodes == value)
                    return;
                _showGrayedOutNodes = value;
                // Whether each grayed-out node is visible depends on this flag, so the rows are
                // rebuilt.
                OnNodesChanged();
            }
        }

        /// <summary>Whether any node is checked.</summary>
        [Browsable(false)]
        public bool HasCheckedCategories
        {
            // A checked node without a check box does not count here, but its checked descendants
            // do.
            get { return GetCheckedCategoriesForSearch().Count > 0; }
        }

        private int RowHeight
        {
            // Layout, hit-testing and scrolling all use this, so a font change must rebuild the
            // rows (see OnFontChanged).
            get { return Font.Height + RowPadding; }
        }

        public void AddRootNode(SliderTreeNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            // A node can belong to only one tree; this also stops a child node from being added as
            // a root.
            if (node.Parent != null || node.TreeView != null)
                throw new InvalidOperationException("The node already belongs to a tree.");
            // Sets TreeView on the whole existing subtree, so later AddChildNode and expand calls
            // on those nodes notify this view.
            node.setTreeView(this);
            _rootNodes.Add(node);
            OnNodesChanged();
        }

        /// <summary>Removes all nodes.</summary>
        public void Clear()
        {
            // Detaching each root recursively clears TreeView in its subtree, so nodes kept by
            // callers stop notifying this view.
            foreach (SliderTreeNode node in _rootNodes)
                node.setTreeView(null);
            _rootNodes.Clear();
            _focusedNode = null;
            OnNodesChanged();
        }

        /// <summary>Suspends relayout and repaint until the matching <see cref="EndUpdate"/>.</summary>
        public void BeginUpdate()
        {
            _updateCount++;
        }

        public void EndUpdate()
        {
            // An unmatched EndUpdate is ignored, which keeps the counter from going negative.
            if (_updateCount == 0)
                return;
            // Only the outermost EndUpdate rebuilds the rows, once, for all changes made in
            // between.
            if (--_updateCount == 0)
                OnNodesChanged();
        }

        /// <summary>Unchecks every node, without raising <see cref="NodeCheckStateChanged"/>.</summary>
        public void ClearCheckBoxes()
        {
            // Sets Checked directly without setChecked's propagation, since every node is cleared
            // anyway. Visibility does not depend on check state, so a repaint is enough.
            foreach (SliderTreeNode node in enumerate(_rootNodes))
                node.Checked = false;
            Invalidate();
        }

        /// <summary>
        /// Ids (as int) of the topmost checked nodes; the descendants of a checked node are
        /// implied by it and not listed.
        /// </summary>
        public ICollection<int> GetCheckedCategoriesForSearch()
        {
            List<int> ids = new List<int>();
            collectChecked(_rootNodes, ids);
            return ids;
        }

        private static void collectChecked(IEnumerable<SliderTreeNode> nodes, List<int> ids)
        {
            foreach (SliderTreeNode node in nodes)
            {
                // A checked node with a check box stands for its subtree, so recursion stops
                // there; otherwise its children are searched. Example: R checked with children A
                // and B gives [R]; only A checked gives [A]. Each listed ID must convert through
                // Convert.ToInt32.
                if (node.Checked && !node.IsCheckBoxHidden)
                    ids.Add(Convert.ToInt32(node.ID));
                else
                    collectChecked(node.ChildNodes, ids);
            }
        }

        /// <summary>
        /// Lazy depth-first pre-order walk: each node comes before its descendants, and nodes are
        /// included whatever their expansion or gray-out.
        /// </summary>
        private static IEnumerable<SliderTreeNode> enumerate(IEnumerable<SliderTreeNode> nodes)
        {
            foreach (SliderTreeNode node in nodes)
            {
                yield return node;
                foreach (SliderTreeNode child in enumerate(node.ChildNodes))
                    yield return child;
            }
        }

        /// <summary>Recomputes the visible rows and repaints (also after gray-out changes).</summary>
        public override void Refresh()
        {
            // Gray-out changes on nodes do not notify the view, so the rows are rebuilt here
            // before the base repaint.
            OnNodesChanged();
            base.Refresh();
        }

        internal void OnNodesChanged()
        {
            if (_updateCount > 0)
                return;
            _visibleRows.Clear();
            collectVisible(_rootNodes);
            // The focused node may have been collapsed away, grayed out or removed; keeping it
            // would let keys act on a node with no row.
            if (_focusedNode != null && !_visibleRows.Contains(_focusedNode))
                _focusedNode = null;
            // Scroll height is row count × RowHeight, for example 20 rows × 17 = 340 px.
            AutoScrollMinSize = new Size(0, _visibleRows.Count * RowHeight);
            Invalidate();
        }

        private bool isVisible(SliderTreeNode node)
        {
            return _showGrayedOutNodes || !node.IsGrayedOut;
        }

        private void collectVisible(IEnumerable<SliderTreeNode> nodes)
        {
            foreach (SliderTreeNode node in nodes)
            {
                // A hidden node hides its whole subtree, including descendants that would pass on
                // their own.
                if (!isVisible(node))
                    continue;
                _visibleRows.Add(node);
                if (node.IsExpanded)
                    collectVisible(node.ChildNodes);
            }
        }

        /// <summary>
        /// Decides whether a node gets an expand glyph and whether glyph clicks act; children count
        /// even while the node is collapsed.
        /// </summary>
        private bool hasVisibleChildren(SliderTreeNode node)
        {
            foreach (SliderTreeNode child in node.ChildNodes)
            {
                if (isVisible(child))
                    return true;
            }
            return false;
        }

        #region Checking

        private void toggleCheck(SliderTreeNode node)
        {
            if (node.IsCheckBoxHidden)
                return;
            setChecked(node, !node.Checked);
            Invalidate();
            // Raised after propagation, so handlers reading Checked or walking the tree see the
            // new state.
            EventHandler<NodeCheckEventArgs> handler = NodeCheckStateChanged;
            if (handler != null)
                handler(this, new NodeCheckEventArgs(node));
        }

        private static void setChecked(SliderTreeNode node, bool isChecked)
        {
            // Sets the node and all descendants, skipping nodes without a check box but still
            // descending through them.
            foreach (SliderTreeNode item in enumerate(new[] { node }))
            {
                if (!item.IsCheckBoxHidden)
                    item.Checked = isChecked;
            }

            // Walks up the ancestors and stops at the first one without a check box. Unchecking
            // clears each of them. Checking marks a parent only when all its checkable children
            // are checked, and stops at the first incomplete parent. Example: P has A checked and
            // B unchecked; checking B checks P, then P's parent is tested the same way.
            for (SliderTreeNode parent = node.Parent; parent != null; parent = parent.Parent)
            {
                if (parent.IsCheckBoxHidden)
                    break;
                if (!isChecked)
                    parent.Checked = false;
                else
                {
                    bool all = true;
                    foreach (SliderTreeNode sibling in parent.ChildNodes)
                        all &= sibling.IsCheckBoxHidden || sibling.Checked;
                    if (!all)
                        break;
                    parent.Checked = true;
                }
            }
        }

        #endregion

        #region Geometry

        private Rectangle rowBounds(int index)
        {
            // Row i starts at i × RowHeight plus the scroll offset, which is zero or negative.
            // With 17 px rows scrolled 34 px, row 3 has Top 17.
            return new Rectangle(0, index * RowHeight + AutoScrollPosition.Y, ClientSize.Width, RowHeight);
        }

        private Rectangle glyphBounds(SliderTreeNode node, Rectangle row)
        {
            // Room for the glyph is kept at every level, even for leaves, so check boxes and text
            // line up by depth.
            int x = 4 + node.Level * Indent;
            return new Rectangle(x, row.Top + (row.Height - GlyphSize) / 2, GlyphSize, GlyphSize);
        }

        private Rectangle checkBoxBounds(SliderTreeNode node, Rectangle row)
        {
            // At level 2 the box starts at 36 + 9 + 5 = 50.
            int size = Utility.ControlPaint.CHECK_BOX_SIZE;
            int x = glyphBounds(node, row).Right + 5;
            return new Rectangle(x, row.Top + (row.Height - size) / 2, size, size);
        }

        private int rowAt(Point location)
        {
            // Scrolled 34 px with 17 px rows, a click at Y 10 gives (10 + 34) / 17 = 2. The first
            // test catches points above the content, where integer division would round toward
            // zero and give row 0.
            int index = (location.Y - AutoScrollPosition.Y) / RowHeight;
            return location.Y < AutoScrollPosition.Y || index >= _visibleRows.Count ? -1 : index;
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (SolidBrush back = new SolidBrush(BackColor))
                g.FillRectangle(back, ClientRectangle);

            if (_visibleRows.Count == 0)
            {
                // With no visible row, only the centred empty text is drawn, in the disabled text
                // colour.
                TextRenderer.DrawText(g, _emptyBrowserText, Font, ClientRectangle, DefaultColors.TEXT_GLOBAL_COLOR_DISABLED,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
                return;
            }

            for (int i = 0; i < _visibleRows.Count; i++)
            {
                Rectangle row = rowBounds(i);
                // Rows outside the clip rectangle are skipped, so only rows the invalidated area
                // touches are painted.
                if (row.Bottom < e.ClipRectangle.Top || row.Top > e.ClipRectangle.Bottom)
                    continue;
                paintRow(g, _visibleRows[i], row);
            }
        }

        private void paintRow(Graphics g, SliderTreeNode node, Rectangle row)
        {
            // The focus frame shows only while the control has input focus, which is why focus
            // changes invalidate.
            bool focused = node == _focusedNode && Focused;
            Color textColor = node.IsGrayedOut ? DefaultColors.TEXT_GLOBAL_COLOR_DISABLED : ForeColor;

            if (hasVisibleChildren(node))
            {
                Rectangle glyph = glyphBounds(node, row);
                using (Pen pen = new Pen(Color.Gray))
                {
                    g.DrawRectangle(pen, glyph);
                    int mid = glyph.Top + glyph.Height / 2;
                    g.DrawLine(Pens.Black, glyph.Left + 2, mid, glyph.Right - 2, mid);
                    // Collapsed nodes get the vertical bar that turns the minus into a plus.
                    if (!node.IsExpanded)
                    {
                        int center = glyph.Left + glyph.Width / 2;
                        g.DrawLine(Pens.Black, center, glyph.Top + 2, center, glyph.Bottom - 2);
                    }
                }
            }

            Rectangle check = checkBoxBounds(node, row);
            // Without a check box the text starts where the box would be, in line with siblings
            // that have one.
            int textLeft = check.Left;
            if (!node.IsCheckBoxHidden)
            {
                // The check-box painters draw at the origin, so the transform moves them to the
                // box and the saved state is restored afterwards.
                var state = g.Save();
                g.TranslateTransform(check.Left, check.Top);
                Color border = node.IsGrayedOut ? Color.Silver : Color.DimGray;
                Utility.ControlPaint.DrawCheckBox(g, Color.White, border, border, Color.Gainsboro);
                Utility.ControlPaint.DrawCheckBoxMark(g, textColor, node.Checked ? CheckState.Checked : CheckState.Unchecked);
                g.Restore(state);
                textLeft = check.Right + 4;
            }

            Rectangle text = new Rectangle(textLeft, row.Top, Math.Max(0, row.Right - textLeft - 2), row.Height);
            // Top-level nodes use a bold font made per row; only that temporary font is disposed,
            // never the control's Font.
            Font font = node.Level == 0 ? new Font(Font, FontStyle.Bold) : Font;
            try
            {
                TextRenderer.DrawText(g, node.Text, font, text, textColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
            finally
            {
                if (!ReferenceEquals(font, Font))
                    font.Dispose();
            }

            if (focused)
                System.Windows.Forms.ControlPaint.DrawFocusRectangle(g, new Rectangle(textLeft - 2, row.Top + 1, text.Width + 2, row.Height - 2));
        }

        #endregion

        #region Input

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Any click takes focus; only left clicks on a row move the cursor or act.
            Focus();
            int index = rowAt(e.Location);
            if (index < 0 || e.Button != MouseButtons.Left)
                return;
            SliderTreeNode node = _visibleRows[index];
            Rectangle row = rowBounds(index);
            _focusedNode = node;

            Rectangle glyph = glyphBounds(node, row);
            // Hit areas are padded: the 9 px glyph becomes 15 × 15, and the box gains 2 px on each
            // side. The glyph wins where they overlap, but only when the node has visible
            // children. Other clicks just move the cursor and repaint.
            glyph.Inflate(3, 3);
            Rectangle check = checkBoxBounds(node, row);
            check.Inflate(2, 2);
            if (glyph.Contains(e.Location) && hasVisibleChildren(node))
                node.Toggle();
            else if (check.Contains(e.Location) && !node.IsCheckBoxHidden)
                toggleCheck(node);
            else
                Invalidate();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int index = rowAt(e.Location);
            if (index < 0)
                return;
            SliderTreeNode node = _visibleRows[index];
            Rectangle check = checkBoxBounds(node, rowBounds(index));
            // Double-clicking the text, right of the check box, expands or collapses the node.
            if (e.X > check.Right && hasVisibleChildren(node))
                node.Toggle();
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Without this, arrow keys are treated as dialog navigation and never reach OnKeyDown.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (_visibleRows.Count == 0)
                return;
            // -1 when nothing is focused, so Up or Down then lands on row 0.
            int index = _focusedNode == null ? -1 : _visibleRows.IndexOf(_focusedNode);
            switch (e.KeyCode)
            {
                case Keys.Up:
                    index = Math.Max(0, index - 1);
                    break;
                case Keys.Down:
                    index = Math.Min(_visibleRows.Count - 1, index + 1);
                    break;
                case Keys.Left:
                    // Left collapses an expanded node; on a collapsed one it moves to the parent's
                    // row.
                    if (_focusedNode != null && _focusedNode.IsExpanded)
                        _focusedNode.Collapse();
                    else if (_focusedNode != null && _focusedNode.Parent != null)
                        index = _visibleRows.IndexOf(_focusedNode.Parent);
                    break;
                case Keys.Right:
                    // The node keeps its index after expanding, because its children are inserted
                    // after it.
                    if (_focusedNode != null)
                        _focusedNode.Expand();
                    break;
                case Keys.Space:
                    if (_focusedNode != null)
                        toggleCheck(_focusedNode);
                    break;
                default:
                    return;
            }
            e.Handled = true;
            if (index >= 0 && index < _visibleRows.Count)
            {
                _focusedNode = _visibleRows[index];
                ensureVisible(index);
            }
            Invalidate();
        }

        private void ensureVisible(int index)
        {
            // Scrolls the least needed: a row above the view goes to the top, a row below to the
            // bottom. With 17 px rows and a 100 px client, row 10 gives 11 × 17 − 100 = 87.
            Rectangle row = rowBounds(index);
            if (row.Top < 0)
                AutoScrollPosition = new Point(0, index * RowHeight);
            else if (row.Bottom > ClientSize.Height)
                AutoScrollPosition = new Point(0, (index + 1) * RowHeight - ClientSize.Height);
        }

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

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // RowHeight follows the font, so scroll height and row positions are recomputed.
            OnNodesChanged();
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            // Rows are placed by AutoScrollPosition, so the whole client area is repainted after
            // scrolling.
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            Invalidate();
        }

        #endregion
    }
}
