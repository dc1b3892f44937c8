// Stand-in for Syncfusion.Windows.Forms.Grid.GridDataBoundGrid (Syncfusion.Grid.Windows): a grid
// that shows the items of a list (a BindingSource, DataView or any IList) as rows and their
// properties as columns, and paints each cell with the style it resolves (cell, QueryCellInfo, base
// style, table style). Row 0 is the header row, column 0 the header column; rows are selected by
// the mouse, and a vertical scroll bar appears when the rows do not fit.

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.ComponentModel;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>
    /// A data-bound grid.
    /// </summary>
    public class GridDataBoundGrid : Control, ISupportInitialize
    {
        private const int WHEEL_ROWS = 3;

        private readonly GridModel _model;
        private readonly GridBoundColumnsCollection _gridBoundColumns;
        private readonly GridProperties _properties;
        private readonly GridBaseStylesMap _baseStylesMap;
        private readonly GridRangeInfoList _selections;
        private readonly GridCurrentCell _currentCell;
        private readonly GridModelDataBinder _binder;
        private readonly VScrollBar _vScrollBar = new VScrollBar { Dock = DockStyle.Right, Visible = false };
        private readonly Dictionary<string, Font> _fonts = new Dictionary<string, Font>();
        private List<GridBoundColumn> _columns = new List<GridBoundColumn>();
        private GridStyleInfo _tableStyle = new GridStyleInfo();
        private object _dataSource;
        private string _dataMember = string.Empty;
        private IList _list;
        private IBindingList _bindingList;
        private int _updateDepth;
        private bool _initializing;
        private int _topRow = 1;
        private int _anchorRow = -1;
        private int _mouseSelectedRow = -1;
        private Point _pressedButtonCell = new Point(-1, -1);
        private int _defaultColWidth = 65;
        private int _defaultRowHeight = 18;
        private GridSelectionFlags _allowSelection = GridSelectionFlags.Row;
        private Color _alphaBlendSelectionColor = Color.FromArgb(64, SystemColors.Highlight);
        private GridScrollbarMode _vScrollBehavior = GridScrollbarMode.Automatic;
        private GridShowCurrentCellBorder _showCurrentCellBorderBehavior = GridShowCurrentCellBorder.GrayWhenLostFocus;

        public GridDataBoundGrid()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
            _model = new GridModel(this);
            _gridBoundColumns = new GridBoundColumnsCollection(onColumnsChanged);
            _properties = new GridProperties(OnLayoutChanged);
            _baseStylesMap = new GridBaseStylesMap(OnLayoutChanged);
            _selections = new GridRangeInfoList(() => _currentCell.RowIndex, Invalidate);
            _currentCell = new GridCurrentCell(this);
            _binder = new GridModelDataBinder(this);
            _vScrollBar.Scroll += vScrollBarScroll;
            Controls.Add(_vScrollBar);
        }

        public event GridCellClickEventHandler CellClick;

        public event GridCellClickEventHandler CellDoubleClick;

        public event EventHandler<GridCellButtonClickedEventArgs> CellButtonClicked;

        public event EventHandler<GridCurrentCellMovingEventArgs> CurrentCellMoving;

        public event EventHandler<GridCurrentCellActivatingEventArgs> CurrentCellActivating;

        public event EventHandler<GridSelectionChangedEventArgs> SelectionChanged;

        public event QueryColumnSortOrderEventHandler QueryColumnSortOrder;

        public GridModel Model
        {
            get { return _model; }
        }

        public GridModelDataBinder Binder
        {
            get { return _binder; }
        }

        public GridBoundColumnsCollection GridBoundColumns
        {
            get { return _gridBoundColumns; }
        }

        public GridProperties Properties
        {
            get { return _properties; }
        }

        public GridBaseStylesMap BaseStylesMap
        {
            get { return _baseStylesMap; }
        }

        /// <summary>
        /// The selected row ranges.
        /// </summary>
        public GridRangeInfoList Selections
        {
            get { return _selections; }
        }

        public GridCurrentCell CurrentCell
        {
            get { return _currentCell; }
        }

        /// <summary>
        /// The list the rows show: a list, an IListSource or a BindingSource, with DataMember.
        /// </summary>
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                bindList();
            }
        }

        public string DataMember
        {
            get { return _dataMember; }
            set
            {
                _dataMember = value ?? string.Empty;
                bindList();
            }
        }

        /// <summary>
        /// The style every cell inherits what nothing else gives it.
        /// </summary>
        public GridStyleInfo TableStyle
        {
            get { return _tableStyle; }
            set
            {
                _tableStyle = value ?? new GridStyleInfo();
                OnLayoutChanged();
            }
        }

        /// <summary>
        /// The width of a column no QueryColWidth handler sizes.
        /// </summary>
        public int DefaultColWidth
        {
            get { return _defaultColWidth; }
            set
            {
                _defaultColWidth = value;
                OnLayoutChanged();
            }
        }

        public int DefaultRowHeight
        {
            get { return _defaultRowHeight; }
            set
            {
                _defaultRowHeight = Math.Max(1, value);
                OnLayoutChanged();
            }
        }

        /// <summary>
        /// Whether rows can be selected, and whether the selection is drawn blended.
        /// </summary>
        public GridSelectionFlags AllowSelection
        {
            get { return _allowSelection; }
            set
            {
                _allowSelection = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The colour laid over selected rows when AllowSelection has AlphaBlend.
        /// </summary>
        public Color AlphaBlendSelectionColor
        {
            get { return _alphaBlendSelectionColor; }
            set
            {
                _alphaBlendSelectionColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// How the mouse selects rows: one, or several with Ctrl and Shift (MultiExtended).
        /// </summary>
        public SelectionMode ListBoxSelectionMode { get; set; } = SelectionMode.One;

        /// <summary>
        /// Whether a mouse click raises CellClick, and whether it selects.
        /// </summary>
        public GridControllerOptions ControllerOptions { get; set; } = GridControllerOptions.ClickCells | GridControllerOptions.SelectCells;

        public GridShowCurrentCellBorder ShowCurrentCellBorderBehavior
        {
            get { return _showCurrentCellBorderBehavior; }
            set
            {
                _showCurrentCellBorderBehavior = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Whether a click on a column header sorts the list by that column.
        /// </summary>
        public GridSortBehavior SortBehavior { get; set; }

        /// <summary>
        /// When the vertical scroll bar appears.
        /// </summary>
        public GridScrollbarMode VScrollBehavior
        {
            get { return _vScrollBehavior; }
            set
            {
                _vScrollBehavior = value;
                OnLayoutChanged();
            }
        }

        /// <summary>
        /// Whether the grid scrolls while the scroll bar's thumb is dragged, or only when it is let go.
        /// </summary>
        public bool VerticalThumbTrack { get; set; }

        /// <summary>
        /// When a horizontal scroll bar would appear; the columns of this replacement are sized to the
        /// grid by their handlers and it shows none.
        /// </summary>
        public GridScrollbarMode HScrollBehavior { get; set; }

        /// <summary>
        /// HorizontalThumbTrack is stored but nothing in this stub reads it, since no horizontal
        /// scroll bar is ever shown; in Syncfusion it makes the grid scroll while the horizontal
        /// thumb is dragged.
        /// </summary>
        public bool HorizontalThumbTrack { get; set; }

        public AccelerateScrollingBehavior AccelerateScrolling { get; set; }

        /// <summary>
        /// AllowDragSelectedCols is only stored, and columns cannot be dragged to a new position in
        /// this stub, while in Syncfusion it lets the user move selected columns by dragging their
        /// headers.
        /// </summary>
        public bool AllowDragSelectedCols { get; set; }

        /// <summary>
        /// AllowResizeToFit is only stored; a double-click on a column border does nothing here,
        /// while in Syncfusion it sizes the column to fit its contents.
        /// </summary>
        public bool AllowResizeToFit { get; set; }

        /// <summary>
        /// ResizeColsBehavior is only stored, and no mouse handling here resizes columns, while in
        /// Syncfusion it controls how the user resizes columns by dragging their borders.
        /// </summary>
        public GridResizeCellsBehavior ResizeColsBehavior { get; set; }

        /// <summary>
        /// ResizeRowsBehavior is only stored; every row keeps DefaultRowHeight in this stub, while
        /// in Syncfusion it controls how the user resizes rows by dragging their borders.
        /// </summary>
        public GridResizeCellsBehavior ResizeRowsBehavior { get; set; }

        /// <summary>
        /// Whether the user may add rows; this replacement offers no row for new items.
        /// </summary>
        public bool EnableAddNew { get; set; }

        /// <summary>
        /// Whether the user may edit cells; this replacement has no cell editing.
        /// </summary>
        public bool EnableEdit { get; set; }

        /// <summary>
        /// Whether the grid's owner lets the user remove rows (DeleteRecordsAtRowIndex).
        /// </summary>
        public bool EnableRemove { get; set; }

        internal int ItemCount
        {
            get { return _list != null ? _list.Count : 0; }
        }

        internal int BoundColumnCount
        {
            get { return _columns.Count; }
        }

        /// <summary>
        /// Stops repainting until as many EndUpdate calls follow.
        /// </summary>
        public void BeginUpdate()
        {
            _updateDepth++;
        }

        public void EndUpdate()
        {
            if (_updateDepth > 0)
                _updateDepth--;
            OnLayoutChanged();
        }

        public override void Refresh()
        {
            updateScrollBar();
            base.Refresh();
        }

        /// <summary>
        /// The list item row <paramref name="rowIndex"/> shows, or null for a header row or a row past
        /// the end.
        /// </summary>
        public object GetObjectDisplayedInRow(int rowIndex)
        {
            int index = rowIndex - _model.Rows.HeaderCount - 1;
            return _list != null && index >= 0 && index < _list.Count ? _list[index] : null;
        }

        /// <summary>
        /// Removes the list items of the rows <paramref name="fromRow"/> to <paramref name="toRow"/>.
        /// </summary>
        public void DeleteRecordsAtRowIndex(int fromRow, int toRow)
        {
            if (_list == null)
                return;
            for (int row = toRow; row >= fromRow; row--)
            {
                int index = row - _model.Rows.HeaderCount - 1;
                if (index >= 0 && index < _list.Count)
                    _list.RemoveAt(index);
            }
            _selections.Clear();
            OnLayoutChanged();
        }

        /// <summary>
        /// Repaints the cells of <paramref name="range"/>.
        /// </summary>
        public void InvalidateRange(GridRangeInfo range)
        {
            if (range.IsCols)
            {
                int left = getColLeft(range.Left);
                Invalidate(new Rectangle(left, 0, getColLeft(range.Right + 1) - left, ClientSize.Height));
            }
            else if (range.IsRows)
            {
                int top = getRowTop(Math.Max(range.Top, _topRow));
                Invalidate(new Rectangle(0, top, ClientSize.Width, (range.Bottom - Math.Max(range.Top, _topRow) + 1) * _defaultRowHeight));
            }
            else
                Invalidate();
        }

        void ISupportInitialize.BeginInit()
        {
            _initializing = true;
        }

        void ISupportInitialize.EndInit()
        {
            _initializing = false;
            BindColumns();
        }

        /// <summary>
        /// Takes the bound columns (or one per item property when there are none) and finds the item
        /// property each shows.
        /// </summary>
        internal void BindColumns()
        {
            PropertyDescriptorCollection properties = ListItemProperties.Of(_list);
            var columns = new List<GridBoundColumn>();
            for (int i = 0; i < _gridBoundColumns.Count; i++)
                columns.Add(_gridBoundColumns[i]);
            if (columns.Count == 0 && properties != null)
            {
                foreach (PropertyDescriptor property in properties)
                {
                    if (property.IsBrowsable)
                        columns.Add(new GridBoundColumn { MappingName = property.Name });
                }
            }
            foreach (GridBoundColumn column in columns)
                column.PropertyDescriptor = ListItemProperties.Find(properties, column.MappingName);
            _columns = columns;
            OnLayoutChanged();
        }

        /// <summary>
        /// The width of grid column <paramref name="colIndex"/>: 0 for the header column when row headers
        /// are off and for hidden columns, else what QueryColWidth answers, else DefaultColWidth.
        /// </summary>
        internal int GetColWidth(int colIndex)
        {
            if (colIndex < 0 || colIndex > _columns.Count || (colIndex == 0 && !_properties.RowHeaders))
                return 0;
            if (colIndex > 0 && _model.HideCols[_columns[colIndex - 1].MappingName])
                return 0;
            var e = new GridRowColSizeEventArgs(colIndex, _defaultColWidth);
            _model.RaiseQueryColWidth(e);
            return e.Handled ? Math.Max(0, e.Size) : _defaultColWidth;
        }

        /// <summary>
        /// The style of a cell as it is shown: the column's style and the item's value (the header text
        /// for the header row), then what QueryCellInfo handlers set, then the base style chain
        /// ("Standard", "Column Header" or "Row Header" unless the style names another) and the table style.
        /// </summary>
        internal GridStyleInfo GetCellStyle(int rowIndex, int colIndex)
        {
            var style = new GridStyleInfo();
            GridBoundColumn column = colIndex >= 1 && colIndex <= _columns.Count ? _columns[colIndex - 1] : null;
            string baseStyle;
            if (rowIndex <= _model.Rows.HeaderCount)
            {
                baseStyle = colIndex == 0 ? "Header" : "Column Header";
                if (column != null)
                    style.CellValue = column.HeaderText ?? column.MappingName;
            }
            else if (colIndex == 0)
            {
                baseStyle = "Row Header";
            }
            else
            {
                baseStyle = "Standard";
                if (column != null)
                {
                    style.Inherit(column.StyleInfo);
                    style.BaseStyle = column.StyleInfo.BaseStyle;
                    object item = GetObjectDisplayedInRow(rowIndex);
                    if (item != null && column.PropertyDescriptor != null)
                    {
                        style.CellValue = column.PropertyDescriptor.GetValue(item);
                        style.CellValueType = style.CellValueType ?? column.PropertyDescriptor.PropertyType;
                    }
                }
            }

            _model.RaiseQueryCellInfo(new GridQueryCellInfoEventArgs(rowIndex, colIndex, style));

            string name = style.BaseStyle ?? baseStyle;
            for (int depth = 0; name != null && depth < 8; depth++)
            {
                GridStyleInfo source = _baseStylesMap.Find(name);
                if (source == null)
                    break;
                style.Inherit(source);
                name = source.BaseStyle;
            }
            style.Inherit(_tableStyle);
            return style;
        }

        /// <summary>
        /// Draws the text of a cell's value in <paramref name="bounds"/> with the style's font, colour,
        /// alignment and margins; QueryCellFormattedText handlers may give the text.
        /// </summary>
        internal void DrawCellText(Graphics graphics, Rectangle bounds, GridStyleInfo style)
        {
            string text = GridCellValueConvert.FormatValue(style.CellValue, style.CellValueType, style.Format, style.CultureInfo, null);
            var e = new GridCellTextEventArgs(style, style.CellValue, text);
            _model.RaiseQueryCellFormattedText(e);
            if (e.Handled)
                text = e.Text;
            if (string.IsNullOrEmpty(text))
                return;

            var textBounds = new Rectangle(bounds.Left + style.TextMargins.Left, bounds.Top,
                bounds.Width - style.TextMargins.Left - style.TextMargins.Right, bounds.Height);
            TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter
                | (style.WrapText ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            if (style.HorizontalAlignment == GridHorizontalAlignment.Center)
                flags |= TextFormatFlags.HorizontalCenter;
            else if (style.HorizontalAlignment == GridHorizontalAlignment.Right)
                flags |= TextFormatFlags.Right;
            Color color = style.TextColor.IsEmpty ? ForeColor : style.TextColor;
            TextRenderer.DrawText(graphics, text, style.Font.GetFont(Font, _fonts), textBounds, color, flags);
        }

        /// <summary>
        /// Repaints after a change of columns, rows or styles, unless updates are suspended.
        /// </summary>
        internal void OnLayoutChanged()
        {
            if (_updateDepth > 0 || _initializing)
                return;
            updateScrollBar();
            Invalidate();
        }

        internal bool RaiseCurrentCellMoving(int rowIndex)
        {
            var e = new GridCurrentCellMovingEventArgs(rowIndex);
            CurrentCellMoving?.Invoke(this, e);
            return !e.Cancel;
        }

        internal bool RaiseCurrentCellActivating(int rowIndex)
        {
            var e = new GridCurrentCellActivatingEventArgs(rowIndex);
            CurrentCellActivating?.Invoke(this, e);
            return !e.Cancel;
        }

        /// <summary>
        /// After the current cell moved: selects its row when asked and rows can be selected, reports
        /// the selection, and scrolls the row into view.
        /// </summary>
        internal void OnCurrentCellMoved(int rowIndex, bool selectRow)
        {
            if (selectRow && (_allowSelection & GridSelectionFlags.Row) != 0 && ListBoxSelectionMode != SelectionMode.None
                && rowIndex > _model.Rows.HeaderCount)
            {
                _selections.SelectRows(rowIndex, rowIndex);
                _anchorRow = rowIndex;
                SelectionChanged?.Invoke(this, new GridSelectionChangedEventArgs(GridRangeInfo.Rows(rowIndex, rowIndex), GridSelectionReason.SetCurrentCell));
            }
            scrollIntoView(rowIndex);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int[] widths = new int[_columns.Count + 1];
            for (int col = 0; col < widths.Length; col++)
                widths[col] = GetColWidth(col);
            if (_properties.ColHeaders)
                paintRow(e.Graphics, e.ClipRectangle, 0, 0, widths);
            int rowCount = _model.RowCount;
            // Every row is DefaultRowHeight tall in this stub and no row height is queried, while
            // Syncfusion lets each row have its own height.
            for (int row = _topRow, top = headerHeight(); row <= rowCount && top < ClientSize.Height; row++, top += _defaultRowHeight)
                paintRow(e.Graphics, e.ClipRectangle, row, top, widths);
        }

        /// <summary>
        /// Only the mouse moves the current cell in this stub; there is no key handling, so the
        /// arrow keys do not move the current cell as they do in Syncfusion.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            int row, col;
            if (!hitTest(e.Location, out row, out col))
                return;
            if ((ControllerOptions & GridControllerOptions.ClickCells) != 0)
            {
                var click = new GridCellClickEventArgs(row, col);
                CellClick?.Invoke(this, click);
                if (click.Cancel)
                    return;
            }
            if (row <= _model.Rows.HeaderCount)
            {
                if (SortBehavior == GridSortBehavior.SingleClick && col > 0)
                    sortBy(col);
                return;
            }
            if (!_currentCell.Move(row, col, false))
                return;
            if (e.Button == MouseButtons.Left && (ControllerOptions & GridControllerOptions.SelectCells) != 0 && (_allowSelection & GridSelectionFlags.Row) != 0)
                selectByMouse(row);
            if (isInButton(e.Location, row, col))
                _pressedButtonCell = new Point(col, row);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (_mouseSelectedRow >= 0)
            {
                int selected = _mouseSelectedRow;
                _mouseSelectedRow = -1;
                SelectionChanged?.Invoke(this, new GridSelectionChangedEventArgs(GridRangeInfo.Rows(selected, selected), GridSelectionReason.MouseUp));
            }
            Point pressed = _pressedButtonCell;
            _pressedButtonCell = new Point(-1, -1);
            int row, col;
            if (pressed.Y >= 0 && hitTest(e.Location, out row, out col) && row == pressed.Y && col == pressed.X && isInButton(e.Location, row, col))
                CellButtonClicked?.Invoke(this, new GridCellButtonClickedEventArgs(row));
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int row, col;
            if (hitTest(e.Location, out row, out col))
                CellDoubleClick?.Invoke(this, new GridCellClickEventArgs(row, col));
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (_vScrollBar.Visible)
                scrollTo(_topRow - Math.Sign(e.Delta) * WHEEL_ROWS);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            updateScrollBar();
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

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_bindingList != null)
                    _bindingList.ListChanged -= listChanged;
                foreach (Font font in _fonts.Values)
                    font.Dispose();
                _fonts.Clear();
            }
            base.Dispose(disposing);
        }

        private void paintRow(Graphics graphics, Rectangle clip, int row, int top, int[] widths)
        {
            int left = 0;
            for (int col = 0; col < widths.Length; col++)
            {
                var bounds = new Rectangle(left, top, widths[col], row == 0 ? headerHeight() : _defaultRowHeight);
                left += widths[col];
                if (bounds.Width > 0 && bounds.IntersectsWith(clip))
                    paintCell(graphics, bounds, row, col);
            }
        }

        private void paintCell(Graphics graphics, Rectangle bounds, int row, int col)
        {
            GridStyleInfo style = GetCellStyle(row, col);
            using (var interior = new SolidBrush(style.Interior != null ? style.Interior.BackColor : BackColor))
                graphics.FillRectangle(interior, bounds);
            if (row > _model.Rows.HeaderCount && (_allowSelection & GridSelectionFlags.Row) != 0 && _selections.ContainsRow(row))
            {
                Color selection = (_allowSelection & GridSelectionFlags.AlphaBlend) != 0 ? _alphaBlendSelectionColor : SystemColors.Highlight;
                if (selection.A > 0)
                {
                    using (var brush = new SolidBrush(selection))
                        graphics.FillRectangle(brush, bounds);
                }
            }

            GridCellModelBase cellModel = _model.CellModels.Find(style.CellType);
            if (cellModel != null)
                cellModel.Draw(graphics, bounds, row, col, style);
            else
                DrawCellText(graphics, bounds, style);

            if (row <= _model.Rows.HeaderCount && col > 0)
                drawSortArrow(graphics, bounds, col);
            drawBorders(graphics, bounds, style.Borders);

            if (row == _currentCell.RowIndex && col == _currentCell.ColIndex && _currentCell.IsActive
                && _showCurrentCellBorderBehavior != GridShowCurrentCellBorder.HideAlways)
            {
                using (var pen = new Pen(Focused ? SystemColors.ControlText : SystemColors.GrayText))
                    graphics.DrawRectangle(pen, bounds.Left, bounds.Top, bounds.Width - 1, bounds.Height - 1);
            }
        }

        private static void drawBorders(Graphics graphics, Rectangle bounds, GridBordersInfo borders)
        {
            drawBorder(graphics, borders.Top, bounds.Left, bounds.Top, bounds.Right - 1, bounds.Top);
            drawBorder(graphics, borders.Bottom, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
            drawBorder(graphics, borders.Left, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom - 1);
            drawBorder(graphics, borders.Right, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
        }

        private static void drawBorder(Graphics graphics, GridBorder border, int x1, int y1, int x2, int y2)
        {
            if (border == null)
                return;
            using (var pen = new Pen(border.Color))
                graphics.DrawLine(pen, x1, y1, x2, y2);
        }

        /// <summary>
        /// Draws the sort arrow of a column header: the bound list's sort, unless a QueryColumnSortOrder
        /// handler answers otherwise.
        /// </summary>
        private void drawSortArrow(Graphics graphics, Rectangle bounds, int col)
        {
            SortOrder order = SortOrder.None;
            PropertyDescriptor property = _columns[col - 1].PropertyDescriptor;
            if (_bindingList != null && _bindingList.SupportsSorting && _bindingList.IsSorted && property != null && property.Equals(_bindingList.SortProperty))
                order = _bindingList.SortDirection == ListSortDirection.Descending ? SortOrder.Descending : SortOrder.Ascending;
            var e = new QueryColumnSortOrderEventArgs(col, order);
            QueryColumnSortOrder?.Invoke(this, e);
            if (e.SortOrder == SortOrder.None || bounds.Width < 16)
                return;
            int x = bounds.Right - 10;
            int y = bounds.Top + bounds.Height / 2;
            Point[] arrow = e.SortOrder == SortOrder.Ascending
                ? new[] { new Point(x - 4, y + 2), new Point(x + 4, y + 2), new Point(x, y - 2) }
                : new[] { new Point(x - 4, y - 2), new Point(x + 4, y - 2), new Point(x, y + 2) };
            using (var brush = new SolidBrush(SystemColors.ControlDark))
                graphics.FillPolygon(brush, arrow);
        }

        private void sortBy(int col)
        {
            PropertyDescriptor property = _columns[col - 1].PropertyDescriptor;
            if (_bindingList == null || !_bindingList.SupportsSorting || property == null)
                return;
            bool ascending = _bindingList.IsSorted && property.Equals(_bindingList.SortProperty) && _bindingList.SortDirection == ListSortDirection.Ascending;
            _bindingList.ApplySort(property, ascending ? ListSortDirection.Descending : ListSortDirection.Ascending);
        }

        private void selectByMouse(int row)
        {
            if (ListBoxSelectionMode == SelectionMode.None)
                return;
            bool multi = ListBoxSelectionMode == SelectionMode.MultiExtended || ListBoxSelectionMode == SelectionMode.MultiSimple;
            if (multi && (ModifierKeys & Keys.Shift) != 0 && _anchorRow > 0)
                _selections.SelectRows(_anchorRow, row);
            else if ((multi && (ModifierKeys & Keys.Control) != 0) || ListBoxSelectionMode == SelectionMode.MultiSimple)
            {
                _selections.ToggleRow(row);
                _anchorRow = row;
            }
            else
            {
                _selections.SelectRows(row, row);
                _anchorRow = row;
            }
            _mouseSelectedRow = row;
        }

        private bool isInButton(Point location, int row, int col)
        {
            GridStyleInfo style = GetCellStyle(row, col);
            GridCellModelBase cellModel = _model.CellModels.Find(style.CellType);
            if (cellModel == null)
                return false;
            var bounds = new Rectangle(getColLeft(col), getRowTop(row), GetColWidth(col), _defaultRowHeight);
            return cellModel.GetButtonBounds(bounds, row, col, style).Contains(location);
        }

        private bool hitTest(Point location, out int row, out int col)
        {
            row = -1;
            col = -1;
            if (_vScrollBar.Visible && location.X >= ClientSize.Width - _vScrollBar.Width)
                return false;
            int header = headerHeight();
            if (location.Y < header)
                row = 0;
            else
            {
                row = _topRow + (location.Y - header) / _defaultRowHeight;
                if (row > _model.RowCount)
                    return false;
            }
            int left = 0;
            for (int index = 0; index <= _columns.Count; index++)
            {
                int width = GetColWidth(index);
                if (location.X >= left && location.X < left + width)
                {
                    col = index;
                    return true;
                }
                left += width;
            }
            return false;
        }

        private int headerHeight()
        {
            return _properties.ColHeaders ? _defaultRowHeight : 0;
        }

        private int getColLeft(int colIndex)
        {
            int left = 0;
            for (int index = 0; index < colIndex && index <= _columns.Count; index++)
                left += GetColWidth(index);
            return left;
        }

        private int getRowTop(int rowIndex)
        {
            return rowIndex <= _model.Rows.HeaderCount ? 0 : headerHeight() + (rowIndex - _topRow) * _defaultRowHeight;
        }

        private int visibleRowCount()
        {
            return Math.Max(0, (ClientSize.Height - headerHeight()) / _defaultRowHeight);
        }

        private void scrollIntoView(int rowIndex)
        {
            if (rowIndex <= _model.Rows.HeaderCount)
                return;
            int visible = Math.Max(1, visibleRowCount());
            if (rowIndex < _topRow)
                scrollTo(rowIndex);
            else if (rowIndex >= _topRow + visible)
                scrollTo(rowIndex - visible + 1);
        }

        private void scrollTo(int topRow)
        {
            _topRow = topRow;
            updateScrollBar();
            Invalidate();
        }

        private void updateScrollBar()
        {
            int rows = _model.RowCount - _model.Rows.HeaderCount;
            int visible = visibleRowCount();
            _topRow = Math.Max(1, Math.Min(_topRow, rows - visible + 1));
            bool show = (_vScrollBehavior & GridScrollbarMode.Automatic) != 0 && visible > 0 && rows > visible;
            _vScrollBar.Visible = show;
            if (show)
            {
                _vScrollBar.Minimum = 0;
                _vScrollBar.Maximum = rows - 1;
                _vScrollBar.LargeChange = visible;
                _vScrollBar.SmallChange = 1;
                _vScrollBar.Value = _topRow - 1;
            }
        }

        private void vScrollBarScroll(object sender, ScrollEventArgs e)
        {
            if (e.Type == ScrollEventType.ThumbTrack && !VerticalThumbTrack)
                return;
            _topRow = e.NewValue + 1;
            Invalidate();
        }

        private void bindList()
        {
            if (_bindingList != null)
                _bindingList.ListChanged -= listChanged;
            _list = _dataSource != null ? ListBindingHelper.GetList(_dataSource, _dataMember) as IList : null;
            _bindingList = _list as IBindingList;
            if (_bindingList != null)
                _bindingList.ListChanged += listChanged;
            if (!_initializing)
                BindColumns();
        }

        private void listChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.Reset || e.ListChangedType == ListChangedType.PropertyDescriptorAdded
                || e.ListChangedType == ListChangedType.PropertyDescriptorDeleted || e.ListChangedType == ListChangedType.PropertyDescriptorChanged)
            {
                if (!_initializing)
                    BindColumns();
            }
            else
                OnLayoutChanged();
        }

        private void onColumnsChanged()
        {
            if (!_initializing)
                BindColumns();
        }
    }
}
