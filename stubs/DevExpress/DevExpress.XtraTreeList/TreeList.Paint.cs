// Stands in for the DevExpress library: the painting of the tree list.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList
{
    public partial class TreeList
    {
        /// <summary>
        /// The appearance of a node's cell, from the lowest priority up: the row, the even or odd
        /// row, the column's cells, the selected or focused row and the focused cell. With
        /// <paramref name="raiseStyle"/> the <see cref="NodeCellStyle"/> handlers may change it.
        /// </summary>
        internal AppearanceObject GetCellAppearance(TreeListNode node, TreeListColumn column, bool raiseStyle)
        {
            return getAppearance(node, -1, column, raiseStyle, true);
        }

        private AppearanceObject getAppearance(TreeListNode node, int visibleIndex, TreeListColumn column, bool raiseStyle, bool withSelection)
        {
            var result = new AppearanceObject();
            result.ForeColor = ForeColor;
            // The default colours here are system colours, and the header, expand button, check
            // box and border further down are drawn with plain GDI+ lines and ControlPaint.
            // DevExpress instead paints these parts through its skins and look-and-feel settings
            // by default, so colours, glyphs and sizes in this stub will not match the real
            // control.
            result.BackColor = SystemColors.Window;
            result.Font = Font;
            combine(result, Appearance.Row);
            int index = visibleIndex >= 0 ? visibleIndex : GetVisibleNodes().IndexOf(node);
            if (index >= 0 && index % 2 == 0 && OptionsView.EnableAppearanceEvenRow)
                combine(result, Appearance.EvenRow);
            if (index >= 0 && index % 2 == 1 && OptionsView.EnableAppearanceOddRow)
                combine(result, Appearance.OddRow);
            if (column != null)
                combine(result, column.AppearanceCell);
            bool focused = node == _focusedNode;
            bool selected = Selection.Contains(node);
            bool hasFocus = HasFocus;
            if (withSelection && (focused ? OptionsSelection.EnableAppearanceFocusedRow : selected && OptionsSelection.MultiSelect))
            {
                AppearanceObject selection = !hasFocus ? Appearance.HideSelectionRow : focused ? Appearance.FocusedRow : Appearance.SelectedRow;
                combineSelection(result, selection, hasFocus);
            }
            if (withSelection && focused && column != null && column == _focusedColumn && OptionsSelection.EnableAppearanceFocusedCell && hasFocus)
                combine(result, Appearance.FocusedCell);
            if (raiseStyle && column != null)
            {
                var e = new GetCustomNodeCellStyleEventArgs(column, node, result);
                NodeCellStyle?.Invoke(this, e);
            }
            return result;
        }

        /// <summary>The appearance of a column header: the header panel's with the column's header appearance over it.</summary>
        internal AppearanceObject GetHeaderAppearance(TreeListColumn column)
        {
            var result = new AppearanceObject();
            result.ForeColor = SystemColors.ControlText;
            result.BackColor = SystemColors.Control;
            result.Font = Font;
            combine(result, Appearance.HeaderPanel);
            if (column != null)
                combine(result, column.AppearanceHeader);
            return result;
        }

        /// <inheritdoc />
        protected override void OnPaint(PaintEventArgs e)
        {
            CheckViewInfo();
            using (var cache = new GraphicsCache(e.Graphics))
            {
                Color empty = Appearance.Empty.GetBackColor();
                e.Graphics.Clear(empty.IsEmpty || empty.A == 0 ? SystemColors.Window : empty);
                drawColumnPanel(cache);
                drawRows(cache);
                drawBorder(cache);
            }
            base.OnPaint(e);
        }

        private bool _isSelecting;

        /// <summary>
        /// Selects the tree list once: Mono's containers raise Enter before they record the new
        /// active control, so a parent that selects the tree list from its Enter handler while it
        /// gets the focus would otherwise select it again without end.
        /// </summary>
        protected override void Select(bool directed, bool forward)
        {
            if (_isSelecting)
                return;
            _isSelecting = true;
            try
            {
                base.Select(directed, forward);
            }
            finally
            {
                _isSelecting = false;
            }
        }

        /// <inheritdoc />
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        /// <inheritdoc />
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        private void drawColumnPanel(GraphicsCache cache)
        {
            Rectangle panel = _viewInfo.ViewRects.ColumnPanel;
            if (panel.Height <= 0)
                return;
            Graphics g = cache.Graphics;
            GraphicsState state = g.Save();
            try
            {
                g.SetClip(panel);
                if (_viewInfo.ViewRects.IndicatorWidth > 0)
                    drawHeaderBackground(cache, GetHeaderAppearance(null), new Rectangle(panel.X, panel.Y, _viewInfo.ViewRects.IndicatorWidth, panel.Height));
                // Columns that scroll first, so the fixed ones cover them.
                foreach (ColumnInfo info in _viewInfo.ColumnsInfo)
                {
                    if (info.Column == null || info.Column.Fixed == FixedStyle.None)
                        drawColumnHeader(cache, info);
                }
                foreach (ColumnInfo info in _viewInfo.ColumnsInfo)
                {
                    if (info.Column != null && info.Column.Fixed != FixedStyle.None)
                        drawColumnHeader(cache, info);
                }
            }
            finally
            {
                g.Restore(state);
            }
        }

        private void drawColumnHeader(GraphicsCache cache, ColumnInfo info)
        {
            AppearanceObject appearance = GetHeaderAppearance(info.Column);
            var e = new CustomDrawColumnHeaderEventArgs(cache, info.Bounds, appearance, info.Column, info.CaptionRect,
                info.Column != null ? info.Column.Caption : string.Empty);
            CustomDrawColumnHeader?.Invoke(this, e);
            if (e.Handled)
                return;
            // Only the background and the caption are drawn for a header. DevExpress also draws a
            // sort glyph in the header of a sorted column, and this stub draws none.
            drawHeaderBackground(cache, appearance, info.Bounds);
            if (!string.IsNullOrEmpty(e.Caption))
            {
                StringFormat format = appearance.GetTextOptions().GetStringFormat();
                if (appearance.GetTextOptions().Trimming == Trimming.Default)
                    format.Trimming = StringTrimming.EllipsisCharacter;
                appearance.DrawString(cache, e.Caption, info.CaptionRect, appearance.GetFont(), format);
            }
        }

        private static void drawHeaderBackground(GraphicsCache cache, AppearanceObject appearance, Rectangle bounds)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;
            cache.FillRectangle(appearance.GetBackColor(), bounds);
            Graphics g = cache.Graphics;
            g.DrawLine(cache.GetPen(SystemColors.ControlLightLight), bounds.X, bounds.Y, bounds.Right - 1, bounds.Y);
            g.DrawLine(cache.GetPen(SystemColors.ControlLightLight), bounds.X, bounds.Y, bounds.X, bounds.Bottom - 1);
            g.DrawLine(cache.GetPen(SystemColors.ControlDark), bounds.X, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
            g.DrawLine(cache.GetPen(SystemColors.ControlDark), bounds.Right - 1, bounds.Y, bounds.Right - 1, bounds.Bottom - 1);
        }

        private void drawRows(GraphicsCache cache)
        {
            Rectangle rows = _viewInfo.ViewRects.Rows;
            if (rows.Width <= 0 || rows.Height <= 0)
                return;
            Graphics g = cache.Graphics;
            GraphicsState state = g.Save();
            try
            {
                g.SetClip(rows);
                foreach (RowInfo row in _viewInfo.RowsInfo)
                {
                    if (g.IsVisible(row.Bounds))
                        drawRow(cache, row);
                }
            }
            finally
            {
                g.Restore(state);
            }
        }

        private void drawRow(GraphicsCache cache, RowInfo row)
        {
            Graphics g = cache.Graphics;
            TreeListNode node = row.Node;
            AppearanceObject rowAppearance = getAppearance(node, row.VisibleIndex, null, false, false);
            Rectangle data = row.DataBounds;
            var cellsArea = Rectangle.FromLTRB(data.X + _viewInfo.ViewRects.IndicatorWidth, data.Y, data.Right, data.Bottom);
            rowAppearance.FillBackground(cache, cellsArea);
            getAppearance(node, row.VisibleIndex, null, false, true).FillBackground(cache, Rectangle.FromLTRB(row.IndentBounds.IsEmpty ? cellsArea.X : row.IndentBounds.Right, data.Y, data.Right, data.Bottom));

            // Cells of columns that scroll first, clipped to the right of the fixed columns; then the fixed ones.
            GraphicsState state = g.Save();
            g.IntersectClip(Rectangle.FromLTRB(_fixedRight, data.Y, data.Right, row.Bounds.Bottom));
            foreach (CellInfo cell in row.Cells)
            {
                if (cell.Column.Fixed == FixedStyle.None)
                    drawCell(cache, row, cell);
            }
            g.Restore(state);
            foreach (CellInfo cell in row.Cells)
            {
                if (cell.Column.Fixed != FixedStyle.None)
                    drawCell(cache, row, cell);
            }
            drawTreeParts(cache, row, rowAppearance);
            if (!row.PreviewBounds.IsEmpty)
                drawPreview(cache, row);
            if (OptionsView.ShowHorzLines)
                g.DrawLine(cache.GetPen(SystemColors.ControlLight), cellsArea.X, row.Bounds.Bottom - 1, cellsArea.Right, row.Bounds.Bottom - 1);
            if (!row.IndicatorBounds.IsEmpty)
                drawIndicator(cache, row);
            drawFocusFrame(cache, row);
        }

        private void drawCell(GraphicsCache cache, RowInfo row, CellInfo cell)
        {
            Graphics g = cache.Graphics;
            ColumnInfo column = _viewInfo.ColumnsInfo[cell.Column];
            Rectangle whole = column != null ? new Rectangle(column.Left, row.DataBounds.Y, column.Right - column.Left, row.DataBounds.Height) : cell.Bounds;
            if (!g.IsVisible(whole))
                return;
            TreeListNode node = row.Node;
            AppearanceObject appearance = getAppearance(node, row.VisibleIndex, cell.Column, true, true);
            BaseEditViewInfo editInfo = cell.EditorViewInfo;
            object value = node.GetCellValue(cell.Column);
            editInfo.SetPaintAppearance(appearance);
            editInfo.EditValue = value;
            editInfo.Bounds = cell.Bounds;
            editInfo.CalcViewInfo(g);
            var e = new CustomDrawNodeCellEventArgs(cache, cell.Bounds, appearance, node, cell.Column, editInfo, value, editInfo.DisplayText);
            CustomDrawNodeCell?.Invoke(this, e);
            if (!e.Handled && !(node == _editNode && cell.Column == _editColumn))
            {
                if (e.CellText != editInfo.DisplayText)
                    editInfo.SetDisplayText(e.CellText);
                appearance.FillBackground(cache, cell.Bounds);
                cell.Item.CreatePainter().Draw(new ControlGraphicsInfoArgs(editInfo, cache, cell.Bounds));
            }
            if (OptionsView.ShowVertLines)
                g.DrawLine(cache.GetPen(SystemColors.ControlLight), whole.Right - 1, whole.Y, whole.Right - 1, whole.Bottom - 1);
        }

        private void drawTreeParts(GraphicsCache cache, RowInfo row, AppearanceObject rowAppearance)
        {
            Graphics g = cache.Graphics;
            if (!row.IndentBounds.IsEmpty)
            {
                rowAppearance.FillBackground(cache, row.IndentBounds);
                drawTreeLines(cache, row);
            }
            if (!row.ButtonBounds.IsEmpty)
            {
                Rectangle b = row.ButtonBounds;
                cache.FillRectangle(SystemColors.Window, b);
                g.DrawRectangle(cache.GetPen(SystemColors.ControlDark), b.X, b.Y, b.Width - 1, b.Height - 1);
                Pen pen = cache.GetPen(SystemColors.ControlText);
                int midY = b.Y + b.Height / 2, midX = b.X + b.Width / 2;
                g.DrawLine(pen, b.X + 2, midY, b.Right - 3, midY);
                if (!row.Node.Expanded)
                    g.DrawLine(pen, midX, b.Y + 2, midX, b.Bottom - 3);
            }
            if (!row.CheckBounds.IsEmpty)
            {
                var e = new CustomDrawNodeCheckBoxEventArgs(cache, row.CheckBounds, rowAppearance, row.Node);
                RaiseCustomDrawNodeCheckBox(e);
                if (!e.Handled)
                {
                    Rectangle box = new Rectangle(row.CheckBounds.X + (row.CheckBounds.Width - 13) / 2, row.CheckBounds.Y + (row.CheckBounds.Height - 13) / 2, 13, 13);
                    ButtonState buttonState = ButtonState.Flat;
                    if (row.Node.CheckState != CheckState.Unchecked)
                        buttonState |= ButtonState.Checked;
                    if (row.Node.CheckState == CheckState.Indeterminate)
                        buttonState |= ButtonState.Inactive;
                    ControlPaint.DrawCheckBox(g, box, buttonState);
                }
            }
            if (!row.StateImageBounds.IsEmpty && _stateImageList is ImageList images
                && row.Node.StateImageIndex >= 0 && row.Node.StateImageIndex < images.Images.Count)
            {
                Rectangle r = row.StateImageBounds;
                Image image = images.Images[row.Node.StateImageIndex];
                g.DrawImage(image, r.X + 1, r.Y + (r.Height - images.ImageSize.Height) / 2, images.ImageSize.Width, images.ImageSize.Height);
            }
        }

        private void drawTreeLines(GraphicsCache cache, RowInfo row)
        {
            Color color = Appearance.TreeLine.GetBackColor();
            if (color.IsEmpty)
                color = SystemColors.ControlDark;
            if (color.A == 0)
                return;
            Graphics g = cache.Graphics;
            using (var pen = new Pen(color) { DashStyle = DashStyle.Dot })
            {
                int indent = _viewInfo.IndentWidth;
                TreeListNode node = row.Node;
                int levels = node.Level + (OptionsView.ShowRoot ? 1 : 0);
                Rectangle r = row.DataBounds;
                int left = row.IndentBounds.X;
                int midY = r.Y + r.Height / 2;
                // The node's own slot: a line from its parent's line, down when siblings follow.
                if (levels > 0)
                {
                    int x = left + (levels - 1) * indent + indent / 2;
                    TreeListNodes siblings = node.ParentNode != null ? node.ParentNode.Nodes : _nodes;
                    bool first = siblings.IndexOf(node) == 0 && node.ParentNode == null;
                    bool hasNext = nextVisibleSibling(node) != null;
                    g.DrawLine(pen, x, first ? midY : r.Y, x, hasNext ? row.Bounds.Bottom : midY);
                    g.DrawLine(pen, x, midY, x + indent / 2, midY);
                }
                // The slots of the ancestors whose siblings follow.
                int level = levels - 1;
                for (TreeListNode parent = node.ParentNode; parent != null && level > 0; parent = parent.ParentNode, level--)
                {
                    if (nextVisibleSibling(parent) != null)
                    {
                        int x = left + (level - 1) * indent + indent / 2;
                        g.DrawLine(pen, x, r.Y, x, row.Bounds.Bottom);
                    }
                }
            }
        }

        private TreeListNode nextVisibleSibling(TreeListNode node)
        {
            TreeListNodes siblings = node.ParentNode != null ? node.ParentNode.Nodes : _nodes;
            for (int i = siblings.IndexOf(node) + 1; i < siblings.Count; i++)
            {
                if (siblings[i].Visible)
                    return siblings[i];
            }
            return null;
        }

        private void drawPreview(GraphicsCache cache, RowInfo row)
        {
            var appearance = new AppearanceObject();
            appearance.BackColor = SystemColors.Window;
            appearance.ForeColor = SystemColors.GrayText;
            combine(appearance, Appearance.Preview);
            var e = new CustomDrawNodePreviewEventArgs(cache, row.PreviewBounds, appearance, row.Node);
            CustomDrawNodePreview?.Invoke(this, e);
            // Unless a handler marks the event handled, the preview section only gets its
            // background filled here. DevExpress also draws the preview text in this section, and
            // this stub draws no text.
            if (!e.Handled)
                appearance.FillBackground(cache, row.PreviewBounds);
        }

        private void drawIndicator(GraphicsCache cache, RowInfo row)
        {
            Rectangle r = row.IndicatorBounds;
            drawHeaderBackground(cache, GetHeaderAppearance(null), r);
            if (row.Node != _focusedNode)
                return;
            int midY = r.Y + r.Height / 2;
            var triangle = new[] { new Point(r.X + 3, midY - 4), new Point(r.X + 3, midY + 4), new Point(r.X + 7, midY) };
            cache.Graphics.FillPolygon(cache.GetSolidBrush(SystemColors.ControlText), triangle);
        }

        private void drawFocusFrame(GraphicsCache cache, RowInfo row)
        {
            if (row.Node != _focusedNode || !OptionsView.ShowFocusedFrame || !HasFocus || ActiveEditor != null)
                return;
            CellInfo cell = _focusedColumn != null ? row.Cells.Find(c => c.Column == _focusedColumn) : null;
            Rectangle frame = cell != null ? cell.Bounds : Rectangle.FromLTRB(row.IndentBounds.Right, row.DataBounds.Y, row.DataBounds.Right, row.DataBounds.Bottom);
            if (frame.Width > 2 && frame.Height > 2)
                ControlPaint.DrawFocusRectangle(cache.Graphics, Rectangle.Inflate(frame, -1, -1));
        }

        private void drawBorder(GraphicsCache cache)
        {
            Rectangle r = ClientRectangle;
            switch (_borderStyle)
            {
                case BorderStyles.NoBorder:
                    return;
                case BorderStyles.Style3D:
                    ControlPaint.DrawBorder3D(cache.Graphics, r, Border3DStyle.Sunken);
                    return;
                default:
                    cache.Graphics.DrawRectangle(cache.GetPen(SystemColors.ControlDark), r.X, r.Y, r.Width - 1, r.Height - 1);
                    return;
            }
        }

        private static void combineSelection(AppearanceObject target, AppearanceObject selection, bool hasFocus)
        {
            // A selection appearance that sets no colours falls back to the system's selection colours.
            target.BackColor = hasFocus ? SystemColors.Highlight : SystemColors.Control;
            target.ForeColor = hasFocus ? SystemColors.HighlightText : SystemColors.ControlText;
            combine(target, selection);
        }

        private static void combine(AppearanceObject target, AppearanceObject source)
        {
            if (source == null)
                return;
            AppearanceOptions options = source.Options;
            if (options.UseForeColor && !source.ForeColor.IsEmpty)
                target.ForeColor = source.ForeColor;
            if (options.UseBackColor && !source.BackColor.IsEmpty)
            {
                target.BackColor = source.BackColor;
                if (!source.BackColor2.IsEmpty)
                {
                    target.BackColor2 = source.BackColor2;
                    target.GradientMode = source.GradientMode;
                }
            }
            if (options.UseFont)
                target.Font = source.Font;
            if (options.UseTextOptions)
            {
                target.TextOptions.Assign(source.TextOptions);
                target.Options.UseTextOptions = true;
            }
        }
    }
}
