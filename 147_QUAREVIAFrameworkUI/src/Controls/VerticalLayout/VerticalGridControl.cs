using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Buttons;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Visitors;
using GridColorPicker = QUAREVIA.Framework.UI.Controls.ColorPicker.ColorPicker;

namespace QUAREVIA.Framework.UI.Controls.VerticalLayout
{
    /// <summary>
    /// A property-grid-like control: columns across, rows down. Column 0 usually holds captions and
    /// the other columns values; rows nest (group rows collapse their children) and their cells
    /// are painted by the grid or host an editor window (text box, drop-down list, check box).
    /// Rows and columns can be changed at any time; batch changes between
    /// <see cref="SuspendGridLayout"/> and <see cref="ResumeGridLayout"/> (or a
    /// <see cref="GridLayoutSuspender"/>) so the grid lays out once.
    /// </summary>
    public class VerticalGridControl : ScrollableControl
    {
        private static readonly Color DefaultGridLineColor = Color.FromArgb(210, 210, 210);
        private static readonly Color DefaultDirtyMarkColor = Color.FromArgb(242, 121, 0);
        private static readonly Color HeaderBackColor = Color.FromArgb(220, 220, 220);
        private const int ROW_VERTICAL_SPACE = 8;
        private const int TOOLTIP_INITIAL_DELAY = 500;
        private const int TOOLTIP_DURATION = 10000;

        private readonly ColumnCollection _columns;
        private readonly RowCollection _rows;
        private readonly List<RowBase> _displayedRows = new List<RowBase>();
        private readonly List<GridButton> _buttons = new List<GridButton>();
        private readonly Dictionary<FontStyle, Font> _fontVariations = new Dictionary<FontStyle, Font>();
        private readonly System.Windows.Forms.ToolTip _toolTip = new System.Windows.Forms.ToolTip();
        private readonly Timer _toolTipTimer = new Timer { Interval = TOOLTIP_INITIAL_DELAY };

        private int[] _columnLeft = new int[0];
        private int[] _columnWidth = new int[0];
        private int _naturalWidth;
        private int _contentWidth;
        private int _contentHeight;
        private int _layoutSuspendCount;
        private int _rowRemovalCount;
        private bool _isLayoutPending;
        private bool _isInLayout;
        private bool _isRepeatingLayout;
        private int _layoutWidth = -1;
        private int _tabIndex;

        private bool _autoCompacting;
        private bool _displayHeader = true;
        private Color _dirtyMarkColor = Color.Empty;
        private int _maxToolTipWidth;

        private Cell _focusedCell;
        private GridButton _hotButton;
        private GridButton _pressedButton;
        private GridElement _toolTipElement;
        private Point _toolTipLocation;
        private GridColorPicker _colorPicker;

        /// <summary>Creates an empty grid.</summary>
        public VerticalGridControl()
        {
            SetStyle(ControlStyles.UserPaint
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw
                | ControlStyles.Selectable, true);
            _columns = new ColumnCollection(this);
            _rows = new RowCollection(this);
            AutoScroll = true;
            BackColor = SystemColors.Window;
            ButtonPressedToggleBackColor = Color.FromArgb(242, 121, 0);
            ButtonMouseOverPressedToggledBackColor = Color.FromArgb(207, 103, 0);
            _toolTipTimer.Tick += onToolTipTimerTick;
        }

        /// <summary>Raised when a group row is collapsed or expanded, or a row is shown or hidden.</summary>
        public event EventHandler<RowStateChangedEventArgs> RowStateChanged;

        /// <summary>The columns of the grid.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ColumnCollection Columns
        {
            get { return _columns; }
        }

        /// <summary>The top rows of the grid.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RowCollection Rows
        {
            get { return _rows; }
        }

        /// <summary>
        /// When true, value columns in which no shown row has a visible cell of its own take no
        /// width, so hiding a column's cells hides the column.
        /// </summary>
        [DefaultValue(false)]
        public bool AutoCompacting
        {
            get { return _autoCompacting; }
            set
            {
                if (_autoCompacting == value)
                {
                    return;
                }
                _autoCompacting = value;
                PerformGridLayout();
            }
        }

        /// <summary>Whether a header line with the column captions is shown above the rows.</summary>
        [DefaultValue(true)]
        public bool DisplayHeader
        {
            get { return _displayHeader; }
            set
            {
                if (_displayHeader == value)
                {
                    return;
                }
                _displayHeader = value;
                PerformGridLayout();
            }
        }

        /// <summary>Colour of the mark painted on group rows whose values differ from their defaults.</summary>
        public Color DirtyMarkColor
        {
            get { return _dirtyMarkColor; }
            set
            {
                _dirtyMarkColor = value;
                Invalidate();
            }
        }

        /// <summary>Tooltips are wrapped to lines of at most this many pixels; 0 does not wrap.</summary>
        [DefaultValue(0)]
        public int MaxToolTipWidth
        {
            get { return _maxToolTipWidth; }
            set { _maxToolTipWidth = Math.Max(0, value); }
        }

        /// <summary>Back colour of a toggled button of a button strip.</summary>
        public Color ButtonPressedToggleBackColor { get; set; }

        /// <summary>Back colour of a toggled button of a button strip while the mouse is over it.</summary>
        public Color ButtonMouseOverPressedToggledBackColor { get; set; }

        /// <summary>The row of the focused cell, or null.</summary>
        [Browsable(false)]
        public Row FocusedRow
        {
            get { return _focusedCell?.ParentRow; }
        }

        /// <summary>The column of the focused cell, or -1.</summary>
        [Browsable(false)]
        public int FocusedColumnIndex
        {
            get { return _focusedCell != null ? _focusedCell.ColumnIndex : -1; }
        }

        /// <summary>The colour picker the colour cells of the grid open (one per grid).</summary>
        [Browsable(false)]
        public GridColorPicker ColorPicker
        {
            get
            {
                if (_colorPicker == null)
                {
                    _colorPicker = new GridColorPicker();
                }
                return _colorPicker;
            }
        }

        /// <summary>Colour of the grid lines.</summary>
        internal Color GridLineColor
        {
            get { return DefaultGridLineColor; }
        }

        /// <summary>Colour of the dirty mark actually painted.</summary>
        internal Color PaintDirtyMarkColor
        {
            get { return _dirtyMarkColor.IsEmpty ? DefaultDirtyMarkColor : _dirtyMarkColor; }
        }

        /// <summary>Height of a row with one line of text.</summary>
        internal int MinRowHeight
        {
            get { return Font.Height + ROW_VERTICAL_SPACE; }
        }

        /// <summary>Pixels per caption indent level.</summary>
        internal int IndentWidth
        {
            get { return Font.Height; }
        }

        /// <summary>Width of the laid-out content.</summary>
        internal int ContentWidth
        {
            get { return _contentWidth; }
        }

        private int HeaderHeight
        {
            get { return _displayHeader && _columns.Count > 0 ? Font.Height + ROW_VERTICAL_SPACE : 0; }
        }

        /// <summary>Suspends the grid layout until the matching <see cref="ResumeGridLayout"/>; calls nest.</summary>
        public void SuspendGridLayout()
        {
            _layoutSuspendCount++;
        }

        /// <summary>Ends a <see cref="SuspendGridLayout"/>; the last one lays the grid out if anything changed.</summary>
        public void ResumeGridLayout()
        {
            if (_layoutSuspendCount == 0)
            {
                Log.Warn("[VerticalGridControl.ResumeGridLayout]: called without a matching SuspendGridLayout.");
                return;
            }
            _layoutSuspendCount--;
            if (_layoutSuspendCount == 0 && _isLayoutPending)
            {
                PerformGridLayout();
            }
        }

        /// <summary>
        /// Marks that rows are being taken out of the grid, until the matching
        /// <see cref="EndRowRemoval"/>; calls nest. Hiding a hosted control makes Mono paint the
        /// grid at once, while the rows (whose owners may already have released their images)
        /// are only half removed, so the grid does not paint them then and repaints afterwards.
        /// </summary>
        internal void BeginRowRemoval()
        {
            _rowRemovalCount++;
        }

        /// <summary>Ends a <see cref="BeginRowRemoval"/>.</summary>
        internal void EndRowRemoval()
        {
            _rowRemovalCount--;
        }

        /// <summary>Expands every group row of the grid.</summary>
        public void ExpandAll()
        {
            setAllCollapsed(false);
        }

        /// <summary>Collapses every group row of the grid.</summary>
        public void CollapseAll()
        {
            setAllCollapsed(true);
        }

        /// <summary>The grid font in the given style (the grid owns the font).</summary>
        public Font GetFontVariation(FontStyle style)
        {
            var font = Font;
            if (font.Style == style)
            {
                return font;
            }
            Font variation;
            if (!_fontVariations.TryGetValue(style, out variation))
            {
                variation = new Font(font, style);
                _fontVariations.Add(style, variation);
            }
            return variation;
        }

        /// <summary>
        /// Calls <paramref name="action"/> for every window of type <typeparamref name="T"/> the grid
        /// hosts (editors of cells, check boxes and buttons of group rows), e.g. to restyle buttons.
        /// </summary>
        public void ForEachControl<T>(Action<T> action) where T : Control
        {
            action.VerifyArgumentNotNull(nameof(action));
            forEachControl(Controls, action);
        }

        /// <summary>Sets the tooltip of a window shown in the grid (e.g. a group row check box).</summary>
        public void SetToolTip(Control control, string text)
        {
            control.VerifyArgumentNotNull(nameof(control));
            _toolTip.SetToolTip(control, string.IsNullOrEmpty(text) ? null : wrapToolTip(text));
        }

        /// <summary>Removes the tooltip of a window set by <see cref="SetToolTip"/>.</summary>
        public void RemoveToolTip(Control control)
        {
            control.VerifyArgumentNotNull(nameof(control));
            _toolTip.SetToolTip(control, null);
        }

        /// <summary>
        /// Size that shows all columns at their own widths and all rows, with room for a vertical
        /// scroll bar when the rows are taller than the proposed (or current) height.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            if (_isLayoutPending && _layoutSuspendCount == 0)
            {
                PerformGridLayout();
            }
            int availableHeight = proposedSize.Height > 0 && proposedSize.Height < int.MaxValue ? proposedSize.Height : Height;
            int width = _naturalWidth;
            if (_contentHeight > availableHeight)
            {
                width += SystemInformation.VerticalScrollBarWidth;
            }
            var borders = Size - ClientSize;
            if (AutoScroll && VerticalScroll.Visible)
            {
                borders.Width -= SystemInformation.VerticalScrollBarWidth;
            }
            if (AutoScroll && HorizontalScroll.Visible)
            {
                borders.Height -= SystemInformation.HorizontalScrollBarHeight;
            }
            return new Size(width + Math.Max(0, borders.Width), _contentHeight + Math.Max(0, borders.Height));
        }

        /// <summary>Converts a rectangle from content coordinates to client (scrolled) coordinates.</summary>
        internal Rectangle ContentToClient(Rectangle contentRectangle)
        {
            var offset = AutoScrollPosition;
            contentRectangle.Offset(offset.X, offset.Y);
            return contentRectangle;
        }

        /// <summary>Lays the grid out now, or when the layout is resumed.</summary>
        internal void PerformGridLayout()
        {
            if (IsDisposed)
            {
                return;
            }
            if (_layoutSuspendCount > 0 || _isInLayout)
            {
                _isLayoutPending = true;
                return;
            }
            _isLayoutPending = false;
            _isInLayout = true;
            try
            {
                // A scroll bar that appears or disappears changes the client width, so a second
                // pass lays out with the final width.
                for (int pass = 0; pass < 2; pass++)
                {
                    int clientWidth = getAvailableWidth();
                    markDisplayedRows(_rows, true, 0);
                    computeColumns(clientWidth);

                    int y = HeaderHeight;
                    _displayedRows.Clear();
                    layoutRows(_rows, ref y);
                    _contentHeight = y;

                    var minSize = new Size(_naturalWidth, _contentHeight);
                    if (AutoScrollMinSize != minSize)
                    {
                        AutoScrollMinSize = minSize;
                    }
                    _layoutWidth = clientWidth;
                    if (getAvailableWidth() == clientWidth)
                    {
                        break;
                    }
                }

                _buttons.Clear();
                foreach (var row in _displayedRows)
                {
                    row.CollectButtons(_buttons);
                }
                if (_hotButton != null && !_buttons.Contains(_hotButton))
                {
                    _hotButton = null;
                }
                if (_pressedButton != null && !_buttons.Contains(_pressedButton))
                {
                    _pressedButton = null;
                }

                _tabIndex = 0;
                arrangeControls(_rows);
            }
            finally
            {
                _isInLayout = false;
            }

            // A scroll bar shown or hidden by this layout changes the client size while the
            // layout runs; the layout that asked for then runs once more with the final size.
            if (_isLayoutPending && !_isRepeatingLayout)
            {
                _isRepeatingLayout = true;
                try
                {
                    PerformGridLayout();
                }
                finally
                {
                    _isRepeatingLayout = false;
                }
            }
            Invalidate();
        }

        /// <summary>Gives the next tab index in display order to a hosted window.</summary>
        internal int NextTabIndex()
        {
            return _tabIndex++;
        }

        internal void OnColumnsChanged()
        {
            SuspendGridLayout();
            try
            {
                _rows.IterateForward(new CellSynchronizer(_columns.Count));
                PerformGridLayout();
            }
            finally
            {
                ResumeGridLayout();
            }
        }

        internal void OnRowDetaching(RowBase row)
        {
            if (_focusedCell != null && ReferenceEquals(_focusedCell.ParentRow, row))
            {
                _focusedCell = null;
            }
            if (_toolTipElement != null)
            {
                hideToolTip();
            }
            _displayedRows.Remove(row);
        }

        internal void RaiseRowStateChanged(RowBase row, bool isCollapsedChanged)
        {
            RowStateChanged.InvokeEventHandler(this, new RowStateChangedEventArgs(row, isCollapsedChanged));
        }

        /// <summary>Makes <paramref name="cell"/> the focused cell.</summary>
        internal void FocusCell(Cell cell)
        {
            var previous = _focusedCell;
            _focusedCell = cell;
            if (previous != null && !ReferenceEquals(previous, cell))
            {
                previous.OnLeave();
            }
            ScrollRowIntoView(cell.ParentRow);
            if (!(cell is ControlHostCell) && CanFocus && !Focused)
            {
                Focus();
            }
            cell.DoEnter();
        }

        /// <summary>Called when a hosted window gets the focus, so its cell becomes the focused cell.</summary>
        internal void OnHostedControlEntered(Cell cell)
        {
            if (ReferenceEquals(_focusedCell, cell))
            {
                return;
            }
            var previous = _focusedCell;
            _focusedCell = cell;
            previous?.OnLeave();
            cell.DoEnter();
        }

        /// <summary>Scrolls so the whole row (or as much as fits) is visible.</summary>
        internal void ScrollRowIntoView(RowBase row)
        {
            if (row == null || !row.IsDisplayed || _isInLayout)
            {
                return;
            }
            var content = row.ContentBounds;
            int top = -AutoScrollPosition.Y;
            int bottom = top + ClientSize.Height;
            int newTop = top;
            if (content.Top < top + HeaderHeight && content.Top >= HeaderHeight)
            {
                newTop = content.Top;
            }
            else if (content.Top < top)
            {
                newTop = content.Top;
            }
            else if (content.Bottom > bottom)
            {
                newTop = Math.Min(content.Top, content.Bottom - ClientSize.Height);
            }
            if (newTop != top)
            {
                AutoScrollPosition = new Point(-AutoScrollPosition.X, newTop);
                Invalidate();
            }
        }

        internal void ShowCellTooltip(Cell cell)
        {
            var text = cell.EffectiveTooltip;
            var bounds = cell.Bounds;
            if (string.IsNullOrEmpty(text) || bounds.IsEmpty || !IsHandleCreated)
            {
                return;
            }
            _toolTipTimer.Stop();
            _toolTipElement = cell;
            _toolTip.Show(wrapToolTip(text), this, bounds.Left, bounds.Bottom + 2, TOOLTIP_DURATION);
        }

        internal void HideCellTooltip()
        {
            hideToolTip();
        }

        /// <summary>Called when the tooltip of a row or cell changes.</summary>
        internal void OnElementTooltipChanged(GridElement element)
        {
            var cell = element as ControlHostCell;
            if (cell != null)
            {
                cell.UpdateControlToolTip();
                return;
            }
            var row = element as Row;
            if (row != null)
            {
                foreach (var rowCell in row.Cells)
                {
                    (rowCell as ControlHostCell)?.UpdateControlToolTip();
                }
            }
            if (ReferenceEquals(element, _toolTipElement))
            {
                hideToolTip();
            }
        }

        /// <summary>Shows the text as a tooltip of a painted element, below <paramref name="location"/>.</summary>
        internal void ShowToolTipText(string text, Point location)
        {
            if (string.IsNullOrEmpty(text) || !IsHandleCreated)
            {
                return;
            }
            _toolTip.Show(wrapToolTip(text), this, location.X, location.Y, TOOLTIP_DURATION);
        }

        /// <inheritdoc />
        protected override void OnPaint(PaintEventArgs e)
        {
            if (_rowRemovalCount > 0)
            {
                Invalidate();
                return;
            }

            base.OnPaint(e);
            if ((_isLayoutPending || _layoutWidth != getAvailableWidth()) && _layoutSuspendCount == 0)
            {
                PerformGridLayout();
            }

            var graphics = e.Graphics;
            using (var backBrush = new SolidBrush(BackColor))
            {
                graphics.FillRectangle(backBrush, e.ClipRectangle);
            }

            paintHeader(graphics);

            foreach (var row in _displayedRows)
            {
                if (row.Bounds.IntersectsWith(e.ClipRectangle))
                {
                    row.Paint(e);
                }
            }

            foreach (var button in _buttons)
            {
                var bounds = button.Bounds;
                if (!bounds.IsEmpty && bounds.IntersectsWith(e.ClipRectangle))
                {
                    button.Paint(graphics, ReferenceEquals(button, _hotButton), ReferenceEquals(button, _pressedButton));
                }
            }
        }

        /// <inheritdoc />
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            var button = getButtonAt(e.Location);
            if (!ReferenceEquals(button, _hotButton))
            {
                _hotButton?.Invalidate();
                _hotButton = button;
                _hotButton?.Invalidate();
            }

            GridElement element = button;
            if (element == null)
            {
                element = getRowAt(e.Location)?.GetTooltipElement(e.Location);
            }
            if (!ReferenceEquals(element, _toolTipElement))
            {
                hideToolTip();
                _toolTipElement = element;
                _toolTipLocation = new Point(e.X, e.Y + Cursor.Size.Height / 2 + 4);
                if (!string.IsNullOrEmpty(getToolTipText(element)))
                {
                    _toolTipTimer.Start();
                }
            }
        }

        /// <inheritdoc />
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _hotButton?.Invalidate();
            _hotButton = null;
            hideToolTip();
        }

        /// <inheritdoc />
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            hideToolTip();
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            if (CanFocus && !ContainsFocus)
            {
                Focus();
            }

            var button = getButtonAt(e.Location);
            if (button != null)
            {
                if (button.Enabled)
                {
                    _pressedButton = button;
                    Capture = true;
                    button.Invalidate();
                }
                return;
            }
            getRowAt(e.Location)?.OnMouseDown(e.Location);
        }

        /// <inheritdoc />
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            var pressed = _pressedButton;
            if (pressed == null)
            {
                return;
            }
            _pressedButton = null;
            Capture = false;
            pressed.Invalidate();
            if (pressed.Bounds.Contains(e.Location))
            {
                pressed.PerformClick();
            }
        }

        /// <inheritdoc />
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (getButtonAt(e.Location) != null)
            {
                return;
            }
            var row = getRowAt(e.Location) as Row;
            row?.GetCellAt(e.Location)?.OnMouseClick(e);
        }

        /// <inheritdoc />
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (e.Button == MouseButtons.Left && getButtonAt(e.Location) == null)
            {
                getRowAt(e.Location)?.OnMouseDoubleClick(e.Location);
            }
        }

        /// <inheritdoc />
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            var row = getRowAt(e.Location) as Row;
            var cell = row?.GetCellAt(e.Location);
            if (cell != null && row.RaiseCellMouseWheel(cell, e.Delta))
            {
                var handledArgs = e as HandledMouseEventArgs;
                if (handledArgs != null)
                {
                    handledArgs.Handled = true;
                }
                return;
            }
            base.OnMouseWheel(e);
            Invalidate();
        }

        /// <inheritdoc />
        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            hideToolTip();
            Invalidate();
        }

        /// <inheritdoc />
        protected override void OnFontChanged(EventArgs e)
        {
            disposeFontVariations();
            base.OnFontChanged(e);
            PerformGridLayout();
        }

        /// <inheritdoc />
        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            PerformGridLayout();
        }

        /// <inheritdoc />
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (_layoutWidth != getAvailableWidth())
            {
                PerformGridLayout();
            }
        }

        /// <inheritdoc />
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            PerformGridLayout();
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _toolTipTimer.Stop();
                _toolTipTimer.Dispose();
                _toolTip.Dispose();
                disposeFontVariations();
                (_colorPicker as IDisposable)?.Dispose();
                _colorPicker = null;
            }
            base.Dispose(disposing);
        }

        private static void forEachControl<T>(Control.ControlCollection controls, Action<T> action) where T : Control
        {
            foreach (Control control in controls)
            {
                var typed = control as T;
                if (typed != null)
                {
                    action(typed);
                }
                forEachControl(control.Controls, action);
            }
        }

        private void setAllCollapsed(bool collapsed)
        {
            SuspendGridLayout();
            try
            {
                _rows.IterateForward(new ForEachGroupRow(row => row.Collapsed = collapsed));
            }
            finally
            {
                ResumeGridLayout();
            }
        }

        /// <summary>
        /// Width the columns can fill. Some runtimes keep the client size when a scroll bar shows
        /// and shrink only the display rectangle, so the smaller of both is taken.
        /// </summary>
        private int getAvailableWidth()
        {
            return Math.Max(0, Math.Min(ClientSize.Width, DisplayRectangle.Width));
        }

        private static void markDisplayedRows(RowCollection rows, bool parentShown, int level)
        {
            foreach (var row in rows)
            {
                row.Level = level;
                bool displayed = parentShown && row.Visible;
                row.IsDisplayed = displayed;
                if (!displayed)
                {
                    row.ContentBounds = Rectangle.Empty;
                }
                markDisplayedRows(row.ChildRows, displayed && row.AreChildRowsShown, level + 1);
            }
        }

        private void computeColumns(int availableWidth)
        {
            int count = _columns.Count;
            var natural = new int[count];
            bool[] used = _autoCompacting ? findUsedColumns(count) : null;
            _naturalWidth = 0;
            for (int index = 0; index < count; index++)
            {
                natural[index] = used == null || used[index] ? Math.Max(0, _columns[index].Width.ToPixels(Font)) : 0;
                _naturalWidth += natural[index];
            }

            var widths = (int[])natural.Clone();
            // Columns are widened in proportion to their own widths to fill the client width.
            if (_naturalWidth > 0 && _naturalWidth < availableWidth)
            {
                int total = 0;
                int lastUsed = -1;
                for (int index = 0; index < count; index++)
                {
                    widths[index] = (int)((long)natural[index] * availableWidth / _naturalWidth);
                    total += widths[index];
                    if (natural[index] > 0)
                    {
                        lastUsed = index;
                    }
                }
                if (lastUsed >= 0)
                {
                    widths[lastUsed] += availableWidth - total;
                }
            }

            _columnLeft = new int[count];
            _columnWidth = widths;
            int left = 0;
            for (int index = 0; index < count; index++)
            {
                _columnLeft[index] = left;
                left += widths[index];
            }
            _contentWidth = left;
        }

        private bool[] findUsedColumns(int count)
        {
            var used = new bool[count];
            if (count > 0)
            {
                used[0] = true;
            }
            markUsedColumns(_rows, used);
            return used;
        }

        private static void markUsedColumns(RowCollection rows, bool[] used)
        {
            foreach (var row in rows)
            {
                if (!row.IsDisplayed)
                {
                    continue;
                }
                var cellRow = row as Row;
                if (cellRow != null)
                {
                    var cells = cellRow.Cells;
                    for (int index = 0; index < cells.Count && index < used.Length; index++)
                    {
                        if (cells[index] != null && cells[index].Visible)
                        {
                            used[index] = true;
                        }
                    }
                }
                markUsedColumns(row.ChildRows, used);
            }
        }

        private void layoutRows(RowCollection rows, ref int y)
        {
            foreach (var row in rows)
            {
                if (!row.IsDisplayed)
                {
                    continue;
                }
                row.LayoutContent(_columnLeft, _columnWidth);
                int height = row.MeasureHeight();
                row.ContentBounds = new Rectangle(0, y, _contentWidth, height);
                y += height;
                _displayedRows.Add(row);
                layoutRows(row.ChildRows, ref y);
            }
        }

        private static void arrangeControls(RowCollection rows)
        {
            foreach (var row in rows)
            {
                row.ArrangeControls();
                arrangeControls(row.ChildRows);
            }
        }

        private void paintHeader(Graphics graphics)
        {
            int height = HeaderHeight;
            if (height == 0)
            {
                return;
            }
            var bounds = ContentToClient(new Rectangle(0, 0, _contentWidth, height));
            using (var backBrush = new SolidBrush(HeaderBackColor))
            using (var linePen = new Pen(GridLineColor))
            {
                graphics.FillRectangle(backBrush, bounds);
                for (int index = 0; index < _columns.Count; index++)
                {
                    if (_columnWidth[index] <= 0)
                    {
                        continue;
                    }
                    var cellBounds = new Rectangle(bounds.X + _columnLeft[index], bounds.Y, _columnWidth[index], height);
                    var textBounds = Rectangle.Inflate(cellBounds, -4, 0);
                    TextRenderer.DrawText(graphics, _columns[index].Caption, GetFontVariation(FontStyle.Bold), textBounds, ForeColor,
                        TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                    graphics.DrawLine(linePen, cellBounds.Right - 1, cellBounds.Top, cellBounds.Right - 1, cellBounds.Bottom - 1);
                }
                graphics.DrawLine(linePen, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
            }
        }

        private RowBase getRowAt(Point point)
        {
            foreach (var row in _displayedRows)
            {
                if (row.Bounds.Contains(point))
                {
                    return row;
                }
            }
            return null;
        }

        private GridButton getButtonAt(Point point)
        {
            foreach (var button in _buttons)
            {
                if (button.Visible && button.Bounds.Contains(point))
                {
                    return button;
                }
            }
            return null;
        }

        private static string getToolTipText(GridElement element)
        {
            var cell = element as Cell;
            return cell != null ? cell.EffectiveTooltip : element?.Tooltip;
        }

        private void onToolTipTimerTick(object sender, EventArgs e)
        {
            _toolTipTimer.Stop();
            ShowToolTipText(getToolTipText(_toolTipElement), _toolTipLocation);
        }

        private void hideToolTip()
        {
            _toolTipTimer.Stop();
            _toolTipElement = null;
            if (IsHandleCreated && !IsDisposed)
            {
                _toolTip.Hide(this);
            }
        }

        /// <summary>Breaks tooltip text into lines no wider than <see cref="MaxToolTipWidth"/>.</summary>
        private string wrapToolTip(string text)
        {
            if (_maxToolTipWidth <= 0 || string.IsNullOrEmpty(text))
            {
                return text;
            }
            var font = SystemFonts.StatusFont ?? Font;
            var result = new StringBuilder();
            foreach (var paragraph in text.Replace("\r\n", "\n").Split('\n'))
            {
                if (result.Length > 0)
                {
                    result.Append(Environment.NewLine);
                }
                var line = new StringBuilder();
                foreach (var word in paragraph.Split(' '))
                {
                    string candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && TextRenderer.MeasureText(candidate, font).Width > _maxToolTipWidth)
                    {
                        result.Append(line).Append(Environment.NewLine);
                        line.Clear().Append(word);
                    }
                    else
                    {
                        line.Clear().Append(candidate);
                    }
                }
                result.Append(line);
            }
            return result.ToString();
        }

        private void disposeFontVariations()
        {
            foreach (var font in _fontVariations.Values)
            {
                font.Dispose();
            }
            _fontVariations.Clear();
        }

        /// <summary>Gives every row as many cells as the grid has columns.</summary>
        private sealed class CellSynchronizer : RowIterationVisitor
        {
            private readonly int _columnCount;

            public CellSynchronizer(int columnCount)
            {
                _columnCount = columnCount;
            }

            public override void VisitRow(Row row)
            {
                row.SyncCells(_columnCount);
            }
        }
    }
}
