// Stands in for the DevExpress library: the mouse, keyboard and drag handling of the tree list.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public partial class TreeList
    {
        private TreeListHitInfo _downHitInfo;
        private Point _downPoint;
        private bool _showEditorOnMouseUp;
        private TreeListColumn _sizingColumn;
        private int _sizingStartX;
        private int _sizingStartWidth;
        private bool _dragging;
        private TreeListNode _selectionAnchor;

        /// <inheritdoc />
        protected override void OnMouseDown(MouseEventArgs e)
        {
            TreeListHitInfo before = CalcHitInfo(e.Location);
            bool cellWasFocused = before.HitInfoType == HitInfoType.Cell && before.Node == _focusedNode && before.Column == _focusedColumn;
            if (!ContainsFocus && CanFocus)
                Focus();
            // Handlers run first and may rebuild the nodes, so the point is tested again afterwards.
            base.OnMouseDown(e);
            TreeListHitInfo hit = CalcHitInfo(e.Location);
            _downHitInfo = hit;
            _downPoint = e.Location;
            _showEditorOnMouseUp = false;
            switch (hit.HitInfoType)
            {
                // A click on a column header has no case here, so it neither sorts the nodes nor
                // starts dragging the column, unlike DevExpress, where a header click sorts and a
                // header can be dragged to reorder columns.
                case HitInfoType.ColumnEdge:
                    if (e.Button == MouseButtons.Left)
                    {
                        _sizingColumn = hit.Column;
                        _sizingStartX = e.X;
                        _sizingStartWidth = hit.Bounds.Width;
                        Capture = true;
                    }
                    break;
                case HitInfoType.Button:
                    if (e.Button == MouseButtons.Left)
                        hit.Node.Expanded = !hit.Node.Expanded;
                    break;
                case HitInfoType.NodeCheckBox:
                    if (e.Button == MouseButtons.Left)
                    {
                        focusByMouse(hit.Node, null, e.Button);
                        toggleCheck(hit.Node);
                    }
                    break;
                case HitInfoType.Cell:
                case HitInfoType.Row:
                case HitInfoType.RowIndent:
                case HitInfoType.RowIndicator:
                case HitInfoType.RowPreview:
                case HitInfoType.StateImage:
                    focusByMouse(hit.Node, hit.HitInfoType == HitInfoType.Cell ? hit.Column : null, e.Button);
                    if (hit.HitInfoType == HitInfoType.Cell && e.Button == MouseButtons.Left && cellWasFocused && e.Clicks == 1)
                    {
                        if (OptionsBehavior.ShowEditorOnMouseUp)
                            _showEditorOnMouseUp = true;
                        else
                            ShowEditor();
                    }
                    break;
            }
        }

        /// <inheritdoc />
        protected override void OnMouseUp(MouseEventArgs e)
        {
            bool wasSizing = _sizingColumn != null;
            _sizingColumn = null;
            if (wasSizing)
                Capture = false;
            base.OnMouseUp(e);
            if (_showEditorOnMouseUp)
            {
                _showEditorOnMouseUp = false;
                TreeListHitInfo hit = CalcHitInfo(e.Location);
                if (hit.HitInfoType == HitInfoType.Cell && hit.Node == _focusedNode && hit.Column == _focusedColumn)
                    ShowEditor();
            }
        }

        /// <inheritdoc />
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_sizingColumn != null)
            {
                _sizingColumn.Width = Math.Max(_sizingColumn.MinWidth, _sizingStartWidth + e.X - _sizingStartX);
                Update();
                return;
            }
            if (e.Button == MouseButtons.None)
            {
                TreeListHitInfo hit = CalcHitInfo(e.Location);
                Cursor = hit.HitInfoType == HitInfoType.ColumnEdge ? Cursors.VSplit : Cursors.Default;
                return;
            }
            if (e.Button == MouseButtons.Left && OptionsBehavior.DragNodes && !_dragging && _downHitInfo?.Node != null
                && _downHitInfo.HitInfoType != HitInfoType.Button && _downHitInfo.HitInfoType != HitInfoType.NodeCheckBox
                && ActiveEditor == null && movedBeyondDragSize(e.Location))
            {
                TreeListNode node = _downHitInfo.Node;
                _downHitInfo = null;
                _dragging = true;
                try
                {
                    DoDragDrop(new DataObject(typeof(TreeListNode).FullName, node), DragDropEffects.Move | DragDropEffects.Copy);
                }
                finally
                {
                    _dragging = false;
                }
            }
        }

        /// <inheritdoc />
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            TopVisibleNodeIndex -= e.Delta / 120 * SystemInformation.MouseWheelScrollLines;
        }

        /// <inheritdoc />
        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            // A double click on a column header's right edge does nothing in this stub, unlike
            // DevExpress, which fits the column's width to its content there.
            TreeListHitInfo hit = _downHitInfo;
            if (hit?.Node == null || !OptionsBehavior.AllowExpandOnDblClick || ActiveEditor != null || !Owns(hit.Node))
                return;
            if ((hit.HitInfoType == HitInfoType.Cell || hit.HitInfoType == HitInfoType.Row || hit.HitInfoType == HitInfoType.RowIndent
                || hit.HitInfoType == HitInfoType.StateImage) && hit.Node.HasChildren)
                hit.Node.Expanded = !hit.Node.Expanded;
        }

        /// <inheritdoc />
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Home:
                case Keys.End:
                    return true;
                default:
                    return base.IsInputKey(keyData);
            }
        }

        /// <inheritdoc />
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
                return;
            IList<TreeListNode> shown = GetVisibleNodes();
            int index = _focusedNode != null ? shown.IndexOf(_focusedNode) : -1;
            switch (e.KeyCode)
            {
                case Keys.Up:
                    moveFocus(shown, index < 0 ? 0 : index - 1, e);
                    break;
                case Keys.Down:
                    moveFocus(shown, index + 1, e);
                    break;
                case Keys.PageUp:
                    moveFocus(shown, Math.Max(0, index - pageRows()), e);
                    break;
                case Keys.PageDown:
                    moveFocus(shown, Math.Min(shown.Count - 1, index + pageRows()), e);
                    break;
                case Keys.Home:
                    if (e.Control || _focusedColumn == null)
                        moveFocus(shown, 0, e);
                    else
                        moveColumnFocus(-_visibleColumns.Count);
                    break;
                case Keys.End:
                    if (e.Control || _focusedColumn == null)
                        moveFocus(shown, shown.Count - 1, e);
                    else
                        moveColumnFocus(_visibleColumns.Count);
                    break;
                case Keys.Left:
                case Keys.Subtract:
                    if (_focusedNode == null)
                        break;
                    if (e.KeyCode == Keys.Left && _focusedColumn != null && _visibleColumns.IndexOf(_focusedColumn) > 0)
                        moveColumnFocus(-1);
                    else if (_focusedNode.Expanded)
                        _focusedNode.Expanded = false;
                    else if (e.KeyCode == Keys.Left && _focusedNode.ParentNode != null)
                        FocusedNode = _focusedNode.ParentNode;
                    break;
                case Keys.Right:
                case Keys.Add:
                    if (_focusedNode == null)
                        break;
                    if (e.KeyCode == Keys.Right && _focusedColumn != null && _visibleColumns.IndexOf(_focusedColumn) < _visibleColumns.Count - 1)
                        moveColumnFocus(1);
                    else if (_focusedNode.HasChildren && !_focusedNode.Expanded)
                        _focusedNode.Expanded = true;
                    else if (e.KeyCode == Keys.Right && _focusedNode.Expanded && _focusedNode.Nodes.Count > 0)
                        FocusedNode = _focusedNode.Nodes[0];
                    break;
                case Keys.Space:
                    if (_focusedNode != null && OptionsView.ShowCheckBoxes)
                        toggleCheck(_focusedNode);
                    break;
                case Keys.F2:
                case Keys.Enter:
                    ShowEditor();
                    break;
                default:
                    return;
            }
            e.Handled = true;
        }

        /// <inheritdoc />
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            TreeListNode dragged = draggedNode(drgevent);
            if (dragged != null)
            {
                TreeListHitInfo hit = CalcHitInfo(PointToClient(new Point(drgevent.X, drgevent.Y)));
                drgevent.Effect = hit.Node != null && hit.Node != dragged && !isAncestor(dragged, hit.Node) ? DragDropEffects.Move : DragDropEffects.None;
                if (hit.Node != null)
                    CalcNodeDragImageIndex?.Invoke(this, new CalcNodeDragImageIndexEventArgs(hit.Node));
            }
            base.OnDragOver(drgevent);
        }

        /// <inheritdoc />
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            TreeListNode dragged = draggedNode(drgevent);
            if (dragged == null || drgevent.Effect == DragDropEffects.None)
                return;
            Point point = PointToClient(new Point(drgevent.X, drgevent.Y));
            TreeListHitInfo hit = CalcHitInfo(point);
            TreeListNode target = hit.Node;
            if (target == null || target == dragged || isAncestor(dragged, target))
                return;
            DragInsertDirection direction = dropDirection(hit, point);
            if (direction == DragInsertDirection.DragInto)
            {
                MoveNode(dragged, target);
                target.Expanded = true;
            }
            else
            {
                MoveNode(dragged, target.ParentNode);
                TreeListNodes siblings = target.ParentNode != null ? target.ParentNode.Nodes : _nodes;
                SetNodeIndex(dragged, siblings.IndexOf(target) + (direction == DragInsertDirection.DragAfter ? 1 : 0));
            }
            FocusedNode = dragged;
        }

        private DragInsertDirection dropDirection(TreeListHitInfo hit, Point point)
        {
            Rectangle row = _viewInfo.RowsInfo[hit.Node]?.DataBounds ?? hit.Bounds;
            int quarter = Math.Max(1, row.Height / 4);
            if (point.Y < row.Y + quarter)
                return DragInsertDirection.DragBefore;
            if (point.Y >= row.Bottom - quarter)
                return DragInsertDirection.DragAfter;
            return DragInsertDirection.DragInto;
        }

        private TreeListNode draggedNode(DragEventArgs e)
        {
            var node = e.Data?.GetData(typeof(TreeListNode).FullName) as TreeListNode;
            return node != null && Owns(node) ? node : null;
        }

        private bool movedBeyondDragSize(Point point)
        {
            Size drag = SystemInformation.DragSize;
            return Math.Abs(point.X - _downPoint.X) > drag.Width / 2 || Math.Abs(point.Y - _downPoint.Y) > drag.Height / 2;
        }

        private void focusByMouse(TreeListNode node, TreeListColumn column, MouseButtons button)
        {
            if (column != null && column.OptionsColumn.AllowFocus)
                FocusedColumn = column;
            if (!OptionsSelection.MultiSelect)
            {
                setFocusedNode(node, true);
                _selectionAnchor = node;
                return;
            }
            Keys modifiers = ModifierKeys;
            if (button == MouseButtons.Left && (modifiers & Keys.Control) == Keys.Control)
            {
                setFocusedNode(node, false);
                if (Selection.Contains(node))
                    Selection.Remove(node);
                else
                    Selection.Add(node);
                _selectionAnchor = node;
            }
            else if (button == MouseButtons.Left && (modifiers & Keys.Shift) == Keys.Shift && _selectionAnchor != null && Owns(_selectionAnchor))
            {
                setFocusedNode(node, false);
                selectRange(_selectionAnchor, node);
            }
            else if (button == MouseButtons.Right && Selection.Contains(node))
            {
                // A right click keeps the selection it falls in.
                setFocusedNode(node, false);
            }
            else
            {
                setFocusedNode(node, true);
                _selectionAnchor = node;
            }
        }

        private void selectRange(TreeListNode from, TreeListNode to)
        {
            IList<TreeListNode> shown = GetVisibleNodes();
            int a = shown.IndexOf(from), b = shown.IndexOf(to);
            if (a < 0 || b < 0)
            {
                Selection.Set(to);
                return;
            }
            var range = new List<TreeListNode>();
            for (int i = Math.Min(a, b); i <= Math.Max(a, b); i++)
                range.Add(shown[i]);
            Selection.SetRange(range);
        }

        private void moveFocus(IList<TreeListNode> shown, int index, KeyEventArgs e)
        {
            if (shown.Count == 0)
                return;
            TreeListNode node = shown[Math.Max(0, Math.Min(index, shown.Count - 1))];
            if (OptionsSelection.MultiSelect && e.Shift && _selectionAnchor != null && Owns(_selectionAnchor))
            {
                setFocusedNode(node, false);
                selectRange(_selectionAnchor, node);
                return;
            }
            setFocusedNode(node, true);
            _selectionAnchor = node;
        }

        private void moveColumnFocus(int step)
        {
            int index = _focusedColumn != null ? _visibleColumns.IndexOf(_focusedColumn) : 0;
            int target = Math.Max(0, Math.Min(index + step, _visibleColumns.Count - 1));
            int direction = step < 0 ? -1 : 1;
            // Skips columns that take no focus, moving further in the same direction.
            while (target >= 0 && target < _visibleColumns.Count && !_visibleColumns[target].OptionsColumn.AllowFocus)
                target += direction;
            if (target >= 0 && target < _visibleColumns.Count)
                FocusedColumn = _visibleColumns[target];
        }

        private int pageRows()
        {
            CheckViewInfo();
            return Math.Max(1, _viewInfo.RowsInfo.Count - 1);
        }

        private void toggleCheck(TreeListNode node)
        {
            CheckState prev = node.CheckState;
            CheckState next;
            if (OptionsBehavior.AllowIndeterminateCheckState)
                next = prev == CheckState.Unchecked ? CheckState.Checked : prev == CheckState.Checked ? CheckState.Indeterminate : CheckState.Unchecked;
            else
                next = prev == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
            CheckNodeEventArgs e = RaiseBeforeCheckNode(node, prev, next);
            if (e == null || !e.CanCheck)
                return;
            node.CheckState = e.State;
            RaiseAfterCheckNode(node);
        }
    }
}
