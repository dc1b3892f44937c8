// Stands in for the DevExpress library: the layout, scrolling and hit testing of the tree list.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList
{
    public partial class TreeList
    {
        private const int IndicatorWidth = 12;
        private const int CheckBoxWidth = 18;
        private const int ColumnEdgeWidth = 4;

        private readonly Dictionary<TreeListNode, int> _previewHeights = new Dictionary<TreeListNode, int>();
        private VScrollBar _vScroll;
        private HScrollBar _hScroll;
        private bool _layoutValid;
        private bool _calculating;
        private bool _settingScrollBars;
        private int _topVisibleNodeIndex;
        private int _leftCoord;
        private int _maxTopVisibleNodeIndex;
        private int _maxLeftCoord;
        private int _fixedRight;
        private List<TreeListColumn> _displayColumns = new List<TreeListColumn>();

        /// <summary>The index, among the nodes shown, of the top row.</summary>
        public int TopVisibleNodeIndex
        {
            get => _topVisibleNodeIndex;
            set
            {
                CheckViewInfo();
                int index = Math.Max(0, Math.Min(value, _maxTopVisibleNodeIndex));
                if (index == _topVisibleNodeIndex)
                    return;
                _topVisibleNodeIndex = index;
                LayoutChanged();
                TopVisibleNodeIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>How far the columns that are not fixed are scrolled to the left, in pixels.</summary>
        internal int LeftCoord
        {
            // LeftCoord is internal in this stub, whereas DevExpress exposes it as a public
            // property of the tree list.
            get => _leftCoord;
            set
            {
                CheckViewInfo();
                int coord = Math.Max(0, Math.Min(value, _maxLeftCoord));
                if (coord == _leftCoord)
                    return;
                _leftCoord = coord;
                LayoutChanged();
                LeftCoordChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>What lies under a point of the control.</summary>
        public TreeListHitInfo CalcHitInfo(Point point)
        {
            CheckViewInfo();
            var hit = new TreeListHitInfo(point);
            ViewRects rects = _viewInfo.ViewRects;
            if (!rects.Client.Contains(point))
                return hit;
            if (rects.ColumnPanel.Contains(point))
            {
                calcColumnPanelHit(hit, point);
                return hit;
            }
            RowInfo row = _viewInfo.GetRowInfoByPoint(point);
            if (row == null)
            {
                hit.HitInfoType = HitInfoType.Empty;
                hit.Bounds = rects.Rows;
                return hit;
            }
            hit.Node = row.Node;
            if (row.IndicatorBounds.Contains(point))
                setHit(hit, HitInfoType.RowIndicator, row.IndicatorBounds);
            else if (row.PreviewBounds.Contains(point))
                setHit(hit, HitInfoType.RowPreview, row.PreviewBounds);
            else if (row.ButtonBounds.Contains(point))
                setHit(hit, HitInfoType.Button, row.ButtonBounds);
            else if (row.CheckBounds.Contains(point))
                setHit(hit, HitInfoType.NodeCheckBox, row.CheckBounds);
            else if (row.StateImageBounds.Contains(point))
                setHit(hit, HitInfoType.StateImage, row.StateImageBounds);
            else if (!calcCellHit(hit, row, point))
            {
                if (row.IndentBounds.Contains(point))
                    setHit(hit, HitInfoType.RowIndent, row.IndentBounds);
                else
                    setHit(hit, HitInfoType.Row, row.DataBounds);
            }
            return hit;
        }

        /// <summary>Expands the parents of a node and scrolls until its row shows.</summary>
        public void MakeNodeVisible(TreeListNode node)
        {
            if (node == null || !Owns(node))
                return;
            for (TreeListNode parent = node.ParentNode; parent != null; parent = parent.ParentNode)
            {
                if (!parent.Expanded)
                    ChangeExpanded(parent, true);
            }
            CheckViewInfo();
            int index = GetVisibleNodes().IndexOf(node);
            if (index < 0)
                return;
            if (index < _topVisibleNodeIndex)
            {
                TopVisibleNodeIndex = index;
                return;
            }
            int height = _viewInfo.ViewRects.Rows.Height;
            int used = 0;
            IList<TreeListNode> shown = GetVisibleNodes();
            for (int i = _topVisibleNodeIndex; i <= index; i++)
                used += nodeHeight(shown[i]);
            if (used <= height)
                return;
            // Scrolls down until the node is the last row that shows whole.
            int top = index;
            used = nodeHeight(shown[index]);
            while (top > 0 && used + nodeHeight(shown[top - 1]) <= height)
                used += nodeHeight(shown[--top]);
            TopVisibleNodeIndex = top;
        }

        /// <summary>Scrolls the columns until a column shows whole.</summary>
        public void MakeColumnVisible(TreeListColumn column)
        {
            if (column == null || column.Fixed != FixedStyle.None || !_layoutValid)
                return;
            ColumnInfo info = _viewInfo.ColumnsInfo[column];
            if (info == null)
                return;
            Rectangle rows = _viewInfo.ViewRects.Rows;
            if (info.Left < _fixedRight)
                LeftCoord -= _fixedRight - info.Left;
            else if (info.Right > rows.Right)
                LeftCoord += Math.Min(info.Right - rows.Right, info.Left - _fixedRight);
        }

        /// <summary>Lays out the rows and columns if anything changed since the last layout.</summary>
        internal void CheckViewInfo()
        {
            if (!_layoutValid && !_calculating)
                calcViewInfo();
        }

        /// <summary>The width that fits a column's header and its widest cell.</summary>
        internal int CalcColumnBestWidth(TreeListColumn column)
        {
            var operation = new TreeListOperationColumnBestWidth(this, column);
            _viewInfo.GInfo.AddGraphics(null);
            try
            {
                if (BestFitVisibleOnly)
                {
                    CheckViewInfo();
                    foreach (RowInfo row in _viewInfo.RowsInfo.ToArray())
                        operation.Execute(row.Node);
                }
                else
                {
                    NodesIterator.DoOperation(operation);
                }
                AppearanceObject header = GetHeaderAppearance(column);
                SizeF caption = header.CalcTextSize(_viewInfo.GInfo.Cache, column.Caption, 0);
                int width = Math.Max(operation.BestWidth, (int)Math.Ceiling(caption.Width) + 12);
                return Math.Max(column.MinWidth, width + 1);
            }
            finally
            {
                _viewInfo.GInfo.ReleaseGraphics();
            }
        }

        /// <summary>The width a node's cell of a column needs, with the node's indent in the tree column.</summary>
        internal int CalcCellBestWidth(TreeListNode node, TreeListColumn column)
        {
            _viewInfo.GInfo.AddGraphics(null);
            try
            {
                RepositoryItem item = GetCellRepositoryItem(node, column, false);
                BaseEditViewInfo editInfo = item.CreateViewInfo();
                editInfo.SetPaintAppearance(GetCellAppearance(node, column, false));
                editInfo.EditValue = node.GetCellValue(column);
                editInfo.Bounds = new Rectangle(0, 0, 10000, Math.Max(_viewInfo.RowHeight, 16));
                editInfo.CalcViewInfo(_viewInfo.GInfo.Graphics);
                int width = editInfo.CalcBestFitWidth(_viewInfo.GInfo.Cache);
                if (column == treeColumn())
                    width += treeIndent(node);
                return width;
            }
            finally
            {
                _viewInfo.GInfo.ReleaseGraphics();
            }
        }

        /// <summary>The editor settings of a cell: the column's or a text editor's, as the custom cell edit events choose.</summary>
        internal RepositoryItem GetCellRepositoryItem(TreeListNode node, TreeListColumn column, bool forEditing)
        {
            RepositoryItem item = column.ColumnEdit ?? _defaultRepositoryItem;
            var e = new GetCustomNodeCellEditEventArgs(column, node, item);
            CustomNodeCellEdit?.Invoke(this, e);
            item = e.RepositoryItem ?? item;
            if (forEditing)
            {
                var editing = new GetCustomNodeCellEditEventArgs(column, node, item);
                CustomNodeCellEditForEditing?.Invoke(this, editing);
                item = editing.RepositoryItem ?? item;
            }
            return item;
        }

        /// <inheritdoc />
        protected override void OnResize(EventArgs e)
        {
            LayoutChanged();
            base.OnResize(e);
        }

        /// <inheritdoc />
        protected override void OnFontChanged(EventArgs e)
        {
            LayoutChanged();
            base.OnFontChanged(e);
        }

        private void initializeScrollBars()
        {
            _vScroll = new VScrollBar { Visible = false, TabStop = false, Minimum = 0 };
            _hScroll = new HScrollBar { Visible = false, TabStop = false, Minimum = 0 };
            _vScroll.Scroll += (sender, e) => { if (!_settingScrollBars) TopVisibleNodeIndex = e.NewValue; };
            _hScroll.Scroll += (sender, e) => { if (!_settingScrollBars) LeftCoord = e.NewValue; };
            Controls.Add(_vScroll);
            Controls.Add(_hScroll);
        }

        private void calcViewInfo()
        {
            _calculating = true;
            try
            {
                calcViewInfoCore();
                _layoutValid = true;
            }
            finally
            {
                _calculating = false;
            }
            LayoutUpdated?.Invoke(this, EventArgs.Empty);
        }

        private void calcViewInfoCore()
        {
            TreeListViewInfo vi = _viewInfo;
            vi.Clear();
            _previewHeights.Clear();
            int border = borderWidth();
            vi.BorderSize = new Size(2 * border, 2 * border);
            Rectangle client = Rectangle.Inflate(ClientRectangle, -border, -border);
            IList<TreeListNode> shown = GetVisibleNodes();
            vi.RowHeight = calcRowHeight();
            int panelHeight = OptionsView.ShowColumns ? ColumnPanelRowHeight : 0;
            int indicator = OptionsView.ShowIndicator ? IndicatorWidth : 0;
            _displayColumns = displayColumns();
            int columnsWidth = 0;
            foreach (TreeListColumn column in _displayColumns)
                columnsWidth += column.Width;
            int totalHeight = 0;
            foreach (TreeListNode node in shown)
                totalHeight += nodeHeight(node);

            // Decides the scroll bars: a horizontal one takes height, which may call for a vertical one.
            bool needV = false, needH = false;
            for (int pass = 0; pass < 2; pass++)
            {
                int width = client.Width - (needV ? _vScroll.Width : 0);
                int height = client.Height - (needH ? _hScroll.Height : 0) - panelHeight;
                needV = totalHeight > height && height > 0;
                width = client.Width - (needV ? _vScroll.Width : 0);
                needH = !OptionsView.AutoWidth && columnsWidth > width - indicator && width > 0;
            }
            Rectangle area = new Rectangle(client.X, client.Y,
                Math.Max(0, client.Width - (needV ? _vScroll.Width : 0)),
                Math.Max(0, client.Height - (needH ? _hScroll.Height : 0)));
            vi.ViewRects.Client = area;
            vi.ViewRects.ColumnPanel = new Rectangle(area.X, area.Y, area.Width, Math.Min(panelHeight, area.Height));
            vi.ViewRects.Rows = new Rectangle(area.X, area.Y + vi.ViewRects.ColumnPanel.Height, area.Width,
                Math.Max(0, area.Height - vi.ViewRects.ColumnPanel.Height));
            vi.ViewRects.IndicatorWidth = indicator;

            _maxTopVisibleNodeIndex = calcMaxTop(shown, vi.ViewRects.Rows.Height);
            _topVisibleNodeIndex = Math.Max(0, Math.Min(_topVisibleNodeIndex, _maxTopVisibleNodeIndex));
            _maxLeftCoord = OptionsView.AutoWidth ? 0 : Math.Max(0, columnsWidth - (area.Width - indicator));
            _leftCoord = Math.Max(0, Math.Min(_leftCoord, _maxLeftCoord));

            calcColumns(vi, indicator);
            calcRows(vi, shown, indicator);
            updateScrollBars(client, needV, needH, shown.Count, area.Width - indicator);
            if (_focusedColumn == null && _visibleColumns.Count > 0)
            {
                foreach (TreeListColumn column in _visibleColumns)
                {
                    if (column.OptionsColumn.AllowFocus)
                    {
                        _focusedColumn = column;
                        break;
                    }
                }
            }
        }

        private void calcColumns(TreeListViewInfo vi, int indicator)
        {
            Rectangle panel = vi.ViewRects.ColumnPanel;
            Rectangle rows = vi.ViewRects.Rows;
            int left = rows.X + indicator;
            int available = rows.Width - indicator;
            int[] widths = columnWidths(available);
            int x = left;
            for (int i = 0; i < _displayColumns.Count; i++)
            {
                // Only columns fixed to the left stay in place here; columns fixed to the right
                // are laid out and scrolled with the unfixed ones, unlike DevExpress, which
                // anchors them to the right edge.
                if (_displayColumns[i].Fixed == FixedStyle.Left)
                    x += widths[i];
            }
            _fixedRight = x;
            int fixedX = left;
            int scrollX = _fixedRight - _leftCoord;
            for (int i = 0; i < _displayColumns.Count; i++)
            {
                TreeListColumn column = _displayColumns[i];
                int columnLeft;
                if (column.Fixed == FixedStyle.Left)
                {
                    columnLeft = fixedX;
                    fixedX += widths[i];
                }
                else
                {
                    columnLeft = scrollX;
                    scrollX += widths[i];
                }
                var bounds = new Rectangle(columnLeft, panel.Y, widths[i], panel.Height);
                vi.ColumnsInfo.Add(new ColumnInfo
                {
                    Column = column,
                    Bounds = bounds,
                    CaptionRect = Rectangle.Inflate(bounds, -4, -2),
                    Left = columnLeft,
                    Right = columnLeft + widths[i]
                });
            }
            int end = Math.Max(_fixedRight, scrollX);
            if (end < panel.Right)
            {
                var behind = new Rectangle(end, panel.Y, panel.Right - end, panel.Height);
                vi.ColumnsInfo.Add(new ColumnInfo { Bounds = behind, CaptionRect = behind, Left = end, Right = panel.Right });
            }
        }

        private int[] columnWidths(int available)
        {
            var widths = new int[_displayColumns.Count];
            int total = 0;
            for (int i = 0; i < widths.Length; i++)
            {
                widths[i] = _displayColumns[i].Width;
                total += widths[i];
            }
            if (!OptionsView.AutoWidth || total <= 0 || available <= 0 || widths.Length == 0)
                return widths;
            // Stretches or shrinks the columns in proportion to fill the width; the last takes the rest.
            int used = 0;
            for (int i = 0; i < widths.Length - 1; i++)
            {
                widths[i] = Math.Max(_displayColumns[i].MinWidth, (int)((long)widths[i] * available / total));
                used += widths[i];
            }
            widths[widths.Length - 1] = Math.Max(_displayColumns[widths.Length - 1].MinWidth, available - used);
            return widths;
        }

        private void calcRows(TreeListViewInfo vi, IList<TreeListNode> shown, int indicator)
        {
            Rectangle rows = vi.ViewRects.Rows;
            TreeListColumn tree = treeColumn();
            Graphics g = null;
            vi.GInfo.AddGraphics(null);
            try
            {
                g = vi.GInfo.Graphics;
                int y = rows.Y;
                for (int i = _topVisibleNodeIndex; i < shown.Count && y < rows.Bottom; i++)
                {
                    TreeListNode node = shown[i];
                    int preview = previewHeight(node);
                    int height = vi.RowHeight;
                    var row = new RowInfo
                    {
                        Node = node,
                        VisibleIndex = i,
                        Bounds = new Rectangle(rows.X, y, rows.Width, height + preview),
                        DataBounds = new Rectangle(rows.X, y, rows.Width, height),
                        IndicatorBounds = indicator > 0 ? new Rectangle(rows.X, y, indicator, height) : Rectangle.Empty,
                        PreviewBounds = preview > 0 ? new Rectangle(rows.X + indicator, y + height, rows.Width - indicator, preview) : Rectangle.Empty
                    };
                    var cells = new List<CellInfo>();
                    foreach (ColumnInfo columnInfo in vi.ColumnsInfo)
                    {
                        if (columnInfo.Column == null)
                            continue;
                        var cellBounds = new Rectangle(columnInfo.Left, y, columnInfo.Right - columnInfo.Left, height);
                        if (columnInfo.Column == tree)
                            cellBounds = calcTreeParts(row, node, cellBounds);
                        cells.Add(createCell(node, i, columnInfo.Column, cellBounds, g));
                    }
                    cells.Sort((a, b) => a.Column.VisibleIndex.CompareTo(b.Column.VisibleIndex));
                    row.Cells.AddRange(cells);
                    vi.RowsInfo.Add(row);
                    y += height + preview;
                }
            }
            finally
            {
                vi.GInfo.ReleaseGraphics();
            }
        }

        private Rectangle calcTreeParts(RowInfo row, TreeListNode node, Rectangle cell)
        {
            int levels = node.Level + (OptionsView.ShowRoot ? 1 : 0);
            int indentWidth = _viewInfo.IndentWidth;
            int x = cell.X;
            if (levels > 0)
            {
                var slot = new Rectangle(x + (levels - 1) * indentWidth, cell.Y, indentWidth, cell.Height);
                if (node.HasChildren)
                    row.ButtonBounds = new Rectangle(slot.X + (slot.Width - 9) / 2, slot.Y + (slot.Height - 9) / 2, 9, 9);
                x += levels * indentWidth;
            }
            if (OptionsView.ShowCheckBoxes)
            {
                row.CheckBounds = new Rectangle(x, cell.Y, CheckBoxWidth, cell.Height);
                x += CheckBoxWidth;
            }
            ImageList images = _stateImageList as ImageList;
            if (images != null)
            {
                row.StateImageBounds = new Rectangle(x, cell.Y, images.ImageSize.Width + 3, cell.Height);
                x += images.ImageSize.Width + 3;
            }
            row.IndentBounds = new Rectangle(cell.X, cell.Y, Math.Max(0, Math.Min(x, cell.Right) - cell.X), cell.Height);
            return new Rectangle(x, cell.Y, Math.Max(0, cell.Right - x), cell.Height);
        }

        private CellInfo createCell(TreeListNode node, int visibleIndex, TreeListColumn column, Rectangle bounds, Graphics g)
        {
            RepositoryItem item = GetCellRepositoryItem(node, column, false);
            BaseEditViewInfo editInfo = item.CreateViewInfo();
            editInfo.SetPaintAppearance(getAppearance(node, visibleIndex, column, false, true));
            editInfo.EditValue = node.GetCellValue(column);
            editInfo.Bounds = bounds;
            editInfo.CalcViewInfo(g);
            return new CellInfo { Column = column, Bounds = bounds, EditorViewInfo = editInfo, Item = item };
        }

        private void updateScrollBars(Rectangle client, bool needV, bool needH, int nodeCount, int columnsArea)
        {
            _settingScrollBars = true;
            try
            {
                if (needV)
                {
                    int large = Math.Max(1, nodeCount - _maxTopVisibleNodeIndex);
                    _vScroll.Bounds = new Rectangle(client.Right - _vScroll.Width, client.Y, _vScroll.Width,
                        client.Height - (needH ? _hScroll.Height : 0));
                    _vScroll.LargeChange = large;
                    _vScroll.SmallChange = 1;
                    _vScroll.Maximum = _maxTopVisibleNodeIndex + large - 1;
                    _vScroll.Value = _topVisibleNodeIndex;
                }
                if (needH)
                {
                    int large = Math.Max(1, columnsArea);
                    _hScroll.Bounds = new Rectangle(client.X, client.Bottom - _hScroll.Height,
                        client.Width - (needV ? _vScroll.Width : 0), _hScroll.Height);
                    _hScroll.LargeChange = large;
                    _hScroll.SmallChange = 10;
                    _hScroll.Maximum = _maxLeftCoord + large - 1;
                    _hScroll.Value = _leftCoord;
                }
                if (_vScroll.Visible != needV)
                    _vScroll.Visible = needV;
                if (_hScroll.Visible != needH)
                    _hScroll.Visible = needH;
            }
            finally
            {
                _settingScrollBars = false;
            }
        }

        private void calcColumnPanelHit(TreeListHitInfo hit, Point point)
        {
            foreach (ColumnInfo info in _viewInfo.ColumnsInfo)
            {
                if (info.Column == null || !info.Bounds.Contains(point) || info.Column.Fixed == FixedStyle.None && point.X < _fixedRight)
                    continue;
                hit.Column = info.Column;
                setHit(hit, point.X >= info.Bounds.Right - ColumnEdgeWidth ? HitInfoType.ColumnEdge : HitInfoType.Column, info.Bounds);
                return;
            }
            Rectangle panel = _viewInfo.ViewRects.ColumnPanel;
            if (point.X < panel.X + _viewInfo.ViewRects.IndicatorWidth)
                setHit(hit, HitInfoType.ColumnPanel, new Rectangle(panel.X, panel.Y, _viewInfo.ViewRects.IndicatorWidth, panel.Height));
            else
                setHit(hit, HitInfoType.BehindColumn, panel);
        }

        private bool calcCellHit(TreeListHitInfo hit, RowInfo row, Point point)
        {
            foreach (CellInfo cell in row.Cells)
            {
                if (!cell.Bounds.Contains(point) || cell.Column.Fixed == FixedStyle.None && point.X < _fixedRight)
                    continue;
                hit.Column = cell.Column;
                setHit(hit, HitInfoType.Cell, cell.Bounds);
                return true;
            }
            return false;
        }

        private static void setHit(TreeListHitInfo hit, HitInfoType type, Rectangle bounds)
        {
            hit.HitInfoType = type;
            hit.Bounds = bounds;
        }

        /// <summary>The shown columns in the order they are drawn: fixed to the left first, then the others, then fixed to the right.</summary>
        private List<TreeListColumn> displayColumns()
        {
            var result = new List<TreeListColumn>();
            result.AddRange(_visibleColumns.FindAll(c => c.Fixed == FixedStyle.Left));
            result.AddRange(_visibleColumns.FindAll(c => c.Fixed == FixedStyle.None));
            result.AddRange(_visibleColumns.FindAll(c => c.Fixed == FixedStyle.Right));
            return result;
        }

        /// <summary>The column that shows the tree: the first column drawn.</summary>
        private TreeListColumn treeColumn()
        {
            List<TreeListColumn> columns = _layoutValid || _calculating ? _displayColumns : displayColumns();
            return columns.Count > 0 ? columns[0] : null;
        }

        /// <summary>The width of the tree parts before a node's cell text: levels, check box and state image.</summary>
        private int treeIndent(TreeListNode node)
        {
            int width = (node.Level + (OptionsView.ShowRoot ? 1 : 0)) * _viewInfo.IndentWidth;
            if (OptionsView.ShowCheckBoxes)
                width += CheckBoxWidth;
            if (_stateImageList is ImageList images)
                width += images.ImageSize.Width + 3;
            return width;
        }

        private int calcRowHeight()
        {
            // Row height comes only from fonts, check boxes and state images in this stub, unlike
            // DevExpress, where a RowHeight set on the tree list replaces the automatic height.
            int height = 0;
            foreach (AppearanceObject appearance in new[] { Appearance.Row, OptionsView.EnableAppearanceEvenRow ? Appearance.EvenRow : null,
                OptionsView.EnableAppearanceOddRow ? Appearance.OddRow : null })
            {
                if (appearance != null)
                    height = Math.Max(height, fontOf(appearance).Height);
            }
            foreach (TreeListColumn column in _visibleColumns)
            {
                if (column.AppearanceCell.Options.UseFont)
                    height = Math.Max(height, column.AppearanceCell.Font.Height);
            }
            height += 5;
            if (OptionsView.ShowCheckBoxes || OptionsView.ShowRoot || _visibleNodes != null && _visibleNodes.Exists(n => n.Level > 0))
                height = Math.Max(height, 17);
            if (_stateImageList is ImageList images)
                height = Math.Max(height, images.ImageSize.Height + 2);
            return height;
        }

        private int calcAutoColumnPanelHeight()
        {
            return fontOf(Appearance.HeaderPanel).Height + 8;
        }

        private int previewHeight(TreeListNode node)
        {
            if (!OptionsView.ShowPreview)
                return 0;
            int height;
            if (_previewHeights.TryGetValue(node, out height))
                return height;
            var e = new NodePreviewHeightEventArgs(node, fontOf(Appearance.Preview).Height + 4);
            MeasurePreviewHeight?.Invoke(this, e);
            height = Math.Max(0, e.PreviewHeight);
            _previewHeights[node] = height;
            return height;
        }

        private int nodeHeight(TreeListNode node)
        {
            return _viewInfo.RowHeight + previewHeight(node);
        }

        private int calcMaxTop(IList<TreeListNode> shown, int height)
        {
            int used = 0;
            int top = shown.Count;
            while (top > 0 && used + nodeHeight(shown[top - 1]) <= height)
                used += nodeHeight(shown[--top]);
            return Math.Min(top, Math.Max(0, shown.Count - 1));
        }

        private int borderWidth()
        {
            switch (_borderStyle)
            {
                case BorderStyles.NoBorder: return 0;
                case BorderStyles.Style3D: return 2;
                default: return 1;
            }
        }

        private Font fontOf(AppearanceObject appearance)
        {
            return appearance.Options.UseFont ? appearance.Font : Font;
        }
    }
}
