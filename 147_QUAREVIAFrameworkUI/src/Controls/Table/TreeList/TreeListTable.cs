using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.UI.Controls.Table.CellEditors;

namespace QUAREVIA.Framework.UI.Controls.Table.TreeList
{
    /// <summary>
    /// A tree list in the client's table look. Its <see cref="TableStyle"/> gives the rows, headers
    /// and border their colours and frames the focused cell; a <see cref="TreeListTablePaintHelper"/>
    /// set with <see cref="SetTablePaintHelper"/> paints the cells and headers. The preview area under
    /// each node carries no text: its height is asked for with
    /// <see cref="EmptyPreviewHeightRequested"/>. A click on a column header selects the column
    /// (<see cref="SelectedColumn"/>) while the style allows it; dragging nodes over the table raises
    /// <see cref="DragOverExtended"/> and <see cref="DragDropExtended"/> with the insert position.
    /// </summary>
    public class TreeListTable : DevExpress.XtraTreeList.TreeList
    {
        private readonly TreeListTableStyle _tableStyle = new TreeListTableStyle();
        private readonly TableScrollBarStyle _scrollBarStyle = new TableScrollBarStyle();
        private TreeListTablePaintHelper _paintHelper;
        private TreeListColumn _selectedColumn;
        private bool _useDisabledStatePainter;

        /// <summary>Creates a table with the default style.</summary>
        public TreeListTable()
        {
            OptionsView.EnableAppearanceEvenRow = true;
            OptionsView.EnableAppearanceOddRow = true;
            applyTableStyle();
            _tableStyle.Changed += onTableStyleChanged;
            MeasurePreviewHeight += onMeasurePreviewHeight;
            CustomDrawNodeCell += onCustomDrawNodeCell;
            CustomDrawColumnHeader += onCustomDrawColumnHeader;
            FocusedNodeChanged += onFocusedCellChanged;
            FocusedColumnChanged += onFocusedCellChanged;
            SelectionChanged += onSelectionChanged;
        }

        /// <summary>Raised when the selected column changes, with the old and the new column.</summary>
        public event EventHandler<DataChangedEventArgs<TreeListColumn>> SelectedColumnChanged;

        /// <summary>Raised when what is selected changes: the column, the nodes or the focused node.</summary>
        public event EventHandler SelectedContextChanged;

        /// <summary>Raised while nodes are dragged over the table; a handler sets the drag effect.</summary>
        public event EventHandler<DragDropExtendedEventArgs> DragOverExtended;

        /// <summary>Raised when nodes are dropped on the table, before the table moves them; a handler that sets the effect to None keeps them in place.</summary>
        public event EventHandler<DragDropExtendedEventArgs> DragDropExtended;

        /// <summary>The column selected by a click on its header, or null.</summary>
        public TreeListColumn SelectedColumn
        {
            get { return _selectedColumn; }
        }

        /// <summary>The focused node while no column is selected, otherwise null.</summary>
        public TreeListNode SelectedNode
        {
            get { return _selectedColumn == null ? FocusedNode : null; }
        }

        /// <summary>Whether moving the focused cell clears the column selection; the owner turns it off while it moves the focus itself.</summary>
        public bool ToClearSelectionOnFocusedCellChanged { get; set; } = true;

        /// <summary>Whether the table is painted dimmed while it is disabled.</summary>
        public bool UseDisabledStatePainter
        {
            get { return _useDisabledStatePainter; }
            set
            {
                _useDisabledStatePainter = value;
                Invalidate();
            }
        }

        /// <summary>Asks for the height of a node's (textless) preview area.</summary>
        public event EventHandler<TreeListTableEmptyPreviewEventArgs> EmptyPreviewHeightRequested;

        /// <summary>The colours and options the table paints with.</summary>
        public TreeListTableStyle TableStyle
        {
            get { return _tableStyle; }
        }

        /// <summary>The look of the table's scroll bars.</summary>
        public TableScrollBarStyle ScrollBarStyle
        {
            get { return _scrollBarStyle; }
        }

        /// <summary>
        /// Has <paramref name="paintHelper"/> paint the cells and headers from now on; null leaves
        /// them to the tree list's own painting.
        /// </summary>
        public void SetTablePaintHelper(TreeListTablePaintHelper paintHelper)
        {
            _paintHelper = paintHelper;
            Invalidate();
        }

        /// <summary>Leaves the table with no focused column and no focused node.</summary>
        public void ResetColumnAndNodeSelection()
        {
            setSelectedColumn(null);
            FocusedColumn = null;
            FocusedNode = null;
        }

        /// <summary>Lays the table out again, so the scroll bars show only where the content needs them.</summary>
        public void CorrectScrollBarsVisibility()
        {
            LayoutChanged();
        }

        /// <inheritdoc/>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && _tableStyle.ToSelectOnHeaderClick)
            {
                var hitInfo = CalcHitInfo(e.Location);
                if (hitInfo.HitInfoType == HitInfoType.Column && hitInfo.Column != null && hitInfo.Column.OptionsColumn.AllowFocus)
                {
                    FocusedColumn = hitInfo.Column;
                    setSelectedColumn(hitInfo.Column);
                }
            }
            base.OnMouseDown(e);
        }

        /// <inheritdoc/>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            drawFocusedCellFrame(e.Graphics);
            drawTableBorder(e.Graphics);
            if (_useDisabledStatePainter && !Enabled)
            {
                TablePaint.DrawDisabledVeil(e.Graphics, ClientRectangle);
            }
        }

        /// <inheritdoc/>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }

        /// <inheritdoc/>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            DragOverExtended?.Invoke(this, createDragArgs(drgevent));
        }

        /// <inheritdoc/>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            DragDropExtended?.Invoke(this, createDragArgs(drgevent));
            base.OnDragDrop(drgevent);
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _tableStyle.Changed -= onTableStyleChanged;
                MeasurePreviewHeight -= onMeasurePreviewHeight;
                CustomDrawNodeCell -= onCustomDrawNodeCell;
                CustomDrawColumnHeader -= onCustomDrawColumnHeader;
                FocusedNodeChanged -= onFocusedCellChanged;
                FocusedColumnChanged -= onFocusedCellChanged;
                SelectionChanged -= onSelectionChanged;
            }
            base.Dispose(disposing);
        }

        private void setSelectedColumn(TreeListColumn column)
        {
            if (_selectedColumn == column)
            {
                return;
            }
            var old = _selectedColumn;
            _selectedColumn = column;
            Invalidate();
            SelectedColumnChanged?.Invoke(this, new DataChangedEventArgs<TreeListColumn>(old, column));
            SelectedContextChanged?.Invoke(this, EventArgs.Empty);
        }

        private void onFocusedCellChanged(object sender, EventArgs e)
        {
            if (ToClearSelectionOnFocusedCellChanged && _selectedColumn != null)
            {
                setSelectedColumn(null);
                return;
            }
            SelectedContextChanged?.Invoke(this, EventArgs.Empty);
        }

        private void onSelectionChanged(object sender, EventArgs e)
        {
            SelectedContextChanged?.Invoke(this, EventArgs.Empty);
        }

        private DragDropExtendedEventArgs createDragArgs(DragEventArgs e)
        {
            var point = PointToClient(new Point(e.X, e.Y));
            var node = CalcHitInfo(point).Node;
            var direction = DragInsertDirection.None;
            if (node != null)
            {
                var row = ViewInfo.RowsInfo[node];
                var bounds = row == null ? Rectangle.Empty : row.Bounds;
                int quarter = Math.Max(1, bounds.Height / 4);
                direction = point.Y < bounds.Y + quarter ? DragInsertDirection.DragBefore
                    : point.Y >= bounds.Bottom - quarter ? DragInsertDirection.DragAfter
                    : DragInsertDirection.DragInto;
            }
            return new DragDropExtendedEventArgs(e, node, direction);
        }

        private void onTableStyleChanged(object sender, EventArgs e)
        {
            applyTableStyle();
            Invalidate();
        }

        private void applyTableStyle()
        {
            Appearance.BeginUpdate();
            try
            {
                Appearance.Row.ForeColor = _tableStyle.TextColor;
                Appearance.EvenRow.BackColor = _tableStyle.EvenRowBackColor;
                Appearance.OddRow.BackColor = _tableStyle.OddRowBackColor;
                Appearance.HeaderPanel.BackColor = _tableStyle.HeaderBackColor;
                Appearance.HeaderPanel.ForeColor = _tableStyle.HeaderTextColor;
            }
            finally
            {
                Appearance.EndUpdate();
            }
        }

        private void onMeasurePreviewHeight(object sender, NodePreviewHeightEventArgs e)
        {
            var handler = EmptyPreviewHeightRequested;
            if (handler == null)
            {
                return;
            }
            var args = new TreeListTableEmptyPreviewEventArgs(e.Node, e.PreviewHeight);
            handler(this, args);
            e.PreviewHeight = args.Height;
        }

        private void onCustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            if (_paintHelper != null && !e.Handled)
            {
                _paintHelper.DrawNodeCell(e);
            }
        }

        private void onCustomDrawColumnHeader(object sender, CustomDrawColumnHeaderEventArgs e)
        {
            if (_paintHelper != null && !e.Handled)
            {
                _paintHelper.DrawColumn(e);
            }
        }

        private void drawFocusedCellFrame(Graphics g)
        {
            var color = _tableStyle.SelectionFrameColor;
            if (!_tableStyle.ToDrawSelectionAroundFocusedCell || color.IsEmpty || color.A == 0 ||
                FocusedNode == null || FocusedColumn == null || ActiveEditor != null)
            {
                return;
            }
            RowInfo row = ViewInfo.RowsInfo[FocusedNode];
            if (row == null)
            {
                return;
            }
            foreach (CellInfo cell in row.Cells)
            {
                if (cell.Column != FocusedColumn)
                {
                    continue;
                }
                var bounds = cell.Bounds;
                if (bounds.Width > 2 && bounds.Height > 2)
                {
                    using (var pen = new Pen(color))
                    {
                        g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                    }
                }
                return;
            }
        }

        private void drawTableBorder(Graphics g)
        {
            if (BorderStyle == BorderStyles.NoBorder || BorderStyle == BorderStyles.Style3D)
            {
                return;
            }
            var r = ClientRectangle;
            using (var pen = new Pen(_tableStyle.TableBorderColor))
            {
                g.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
            }
        }
    }
}
