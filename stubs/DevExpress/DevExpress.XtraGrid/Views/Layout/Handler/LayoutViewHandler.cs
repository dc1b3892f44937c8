// Stands in for the DevExpress grid: the mouse and key handler of a layout view.
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;

namespace DevExpress.XtraGrid.Views.Layout.Handler
{
    /// <summary>
    /// Handles a layout view: a click on a card focuses it and the field clicked, and a left click
    /// on the focused editable field opens its editor through the view's ShowEditorByMouse; the arrow keys
    /// move between cards, Tab between fields, F2 and Enter open the editor, the wheel scrolls.
    /// </summary>
    internal sealed class LayoutViewHandler : BaseViewHandler
    {
        public LayoutViewHandler(LayoutView view)
            : base(view)
        {
        }

        private LayoutView LayoutView => (LayoutView)View;

        /// <inheritdoc />
        protected override bool OnMouseDown(MouseEventArgs ev)
        {
            LayoutView view = LayoutView;
            LayoutViewHitInfo hit = view.CalcHitInfo(ev.Location);
            if (!hit.InCard)
                return false;
            bool wasFocused = view.FocusedRowHandle == hit.RowHandle && hit.Column != null && view.FocusedColumn == hit.Column;
            view.FocusedRowHandle = hit.RowHandle;
            if (hit.Column != null && hit.Column.OptionsColumn.AllowFocus)
                view.FocusedColumn = hit.Column;
            if (ev.Button == MouseButtons.Left && wasFocused && hit.InField && view.CanEditColumn(hit.Column))
                view.ShowEditorByMouse();
            return true;
        }

        /// <inheritdoc />
        protected override bool OnMouseWheel(MouseEventArgs ev)
        {
            LayoutView view = LayoutView;
            var viewInfo = view.ViewInfoCore as LayoutViewInfo;
            int perRow = Math.Max(1, viewInfo?.CardsPerRow ?? 1);
            view.CloseEditor();
            view.VisibleRecordIndex = Math.Max(0, view.VisibleRecordIndex / perRow * perRow - Math.Sign(ev.Delta) * perRow);
            return true;
        }

        /// <inheritdoc />
        protected override bool OnKeyDown(KeyEventArgs e)
        {
            LayoutView view = LayoutView;
            var viewInfo = view.ViewInfoCore as LayoutViewInfo;
            int perRow = Math.Max(1, viewInfo?.CardsPerRow ?? 1);
            int focused = view.FocusedRowHandle;
            switch (e.KeyCode)
            {
                case Keys.Left:
                    return move(focused - 1, e);
                case Keys.Right:
                    return move(focused + 1, e);
                case Keys.Up:
                    return move(focused - perRow, e);
                case Keys.Down:
                    return move(focused + perRow, e);
                case Keys.Tab:
                    var columns = view.GetVisibleColumnsCore().Where(column => column.OptionsColumn.AllowFocus && column.OptionsColumn.TabStop).ToList();
                    if (columns.Count == 0)
                        return false;
                    int index = columns.IndexOf(view.FocusedColumn) + (e.Shift ? -1 : 1);
                    view.FocusedColumn = columns[(index + columns.Count) % columns.Count];
                    e.Handled = true;
                    return true;
                case Keys.F2:
                case Keys.Enter:
                    view.ShowEditor();
                    e.Handled = view.IsEditing;
                    return e.Handled;
            }
            return false;
        }

        private bool move(int rowHandle, KeyEventArgs e)
        {
            LayoutView view = LayoutView;
            if (!view.IsValidRowHandle(rowHandle))
                return false;
            view.CloseEditor();
            view.FocusedRowHandle = rowHandle;
            e.Handled = true;
            return true;
        }
    }
}
