// Stands in for the DevExpress grid: drags a column header of a grid view and shows where it would drop.
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Dragging
{
    /// <summary>
    /// Drags a header: at each mouse move it hides the last drop target, works out the new
    /// position, lets the view's DragObjectOver handlers refuse it, and shows the target through
    /// <see cref="ShowTargetCore"/> (as arrows, or as a frame when <see cref="UseArrows"/> is
    /// false). On the drop it moves the header and raises DragObjectDrop.
    /// </summary>
    public class GridDragManager
    {
        private const int DropOffDistance = 30;

        /// <summary>Creates the drag manager of a grid view.</summary>
        public GridDragManager(GridView view)
        {
            View = view;
        }

        /// <summary>The view dragged in.</summary>
        public GridView View { get; }

        /// <summary>The view's layout.</summary>
        public GridViewInfo ViewInfo => View?.GetViewInfo() as GridViewInfo;

        /// <summary>The drop position worked out at the last mouse move.</summary>
        public PositionInfo LastPosition { get; protected set; }

        /// <summary>Whether the drop target is shown as arrows rather than as a frame.</summary>
        protected virtual bool UseArrows => true;

        /// <summary>The column or band dragged.</summary>
        internal object DragObject { get; private set; }

        /// <summary>The drop target shown, for the painter; empty when none.</summary>
        internal Rectangle TargetBounds { get; private set; }

        /// <summary>Whether the shown target is drawn as arrows.</summary>
        internal bool TargetArrows { get; private set; }

        /// <summary>Shows the drop target of <see cref="LastPosition"/>.</summary>
        public virtual void ShowDropTargetHighlighting()
        {
            if (LastPosition != null)
                ShowTargetCore(LastPosition, false);
        }

        /// <summary>Hides the drop target of <see cref="LastPosition"/>; true when there was one.</summary>
        public virtual bool HideDropTargetHighlighting()
        {
            if (LastPosition == null)
                return false;
            ShowTargetCore(LastPosition, true);
            return true;
        }

        /// <summary>Shows or hides the drop target of a position: arrows at its left edge, or a frame around it.</summary>
        protected virtual void ShowTargetCore(PositionInfo info, bool hide)
        {
            if (!TargetBounds.IsEmpty)
                View.InvalidateRect(Rectangle.Inflate(TargetBounds, 8, 8));
            if (hide || info == null || !info.Valid || info.Bounds.IsEmpty)
            {
                TargetBounds = Rectangle.Empty;
                return;
            }
            TargetArrows = UseArrows;
            TargetBounds = info.Bounds;
            View.InvalidateRect(Rectangle.Inflate(TargetBounds, 8, 8));
        }

        /// <summary>Starts dragging an object.</summary>
        internal void StartDrag(object dragObject, Point pt)
        {
            DragObject = dragObject;
            LastPosition = null;
            DoDrag(pt);
        }

        /// <summary>Follows the mouse: works out the drop position and shows it.</summary>
        internal void DoDrag(Point pt)
        {
            HideDropTargetHighlighting();
            PositionInfo position = CalcPosition(pt);
            View.DoDragObjectOver(new DragObjectOverEventArgs(DragObject, position));
            LastPosition = position;
            ShowDropTargetHighlighting();
        }

        /// <summary>Ends the drag: moves the dragged object unless cancelled or refused, then raises DragObjectDrop.</summary>
        internal void EndDrag(bool cancel)
        {
            HideDropTargetHighlighting();
            TargetBounds = Rectangle.Empty;
            PositionInfo position = LastPosition ?? new PositionInfo();
            bool canceled = cancel || !position.Valid;
            if (!canceled)
                ApplyDrop(position);
            View.DoDragObjectDrop(new DragObjectDropEventArgs(DragObject, position, canceled));
            View.Invalidate();
        }

        /// <summary>The drop position of a point.</summary>
        internal virtual PositionInfo CalcPosition(Point pt)
        {
            GridViewInfo viewInfo = ViewInfo;
            var position = new PositionInfo();
            var column = DragObject as GridColumn;
            if (viewInfo == null || column == null)
                return position;
            Rectangle panel = viewInfo.ViewRects.ColumnPanel;
            if (pt.Y < panel.Top - DropOffDistance || pt.Y > panel.Bottom + DropOffDistance)
            {
                position.Index = -1;
                position.Valid = View.OptionsCustomization.AllowQuickHideColumns && column.OptionsColumn.AllowShowHide;
                position.Bounds = Rectangle.Empty;
                return position;
            }
            var headers = new List<GridColumnInfoArgs>();
            foreach (GridColumnInfoArgs info in viewInfo.ColumnsInfo)
            {
                if (info.Type == GridColumnInfoType.ColumnBody)
                    headers.Add(info);
            }
            return CalcInsertPosition(headers, pt, panel);
        }

        /// <summary>The position among headers where a point would insert, marked by a thin rectangle at the insertion edge.</summary>
        internal static PositionInfo CalcInsertPosition(IList<GridColumnInfoArgs> headers, Point pt, Rectangle panel)
        {
            var position = new PositionInfo { Valid = true };
            int index = 0;
            int x = headers.Count > 0 ? headers[0].Bounds.Left : panel.Left;
            foreach (GridColumnInfoArgs header in headers)
            {
                if (pt.X < header.Bounds.Left + header.Bounds.Width / 2)
                {
                    x = header.Bounds.Left;
                    break;
                }
                index++;
                x = header.Bounds.Right;
            }
            position.Index = index;
            int top = headers.Count > 0 ? headers[0].Bounds.Top : panel.Top;
            int bottom = headers.Count > 0 ? headers[0].Bounds.Bottom : panel.Bottom;
            position.Bounds = new Rectangle(x, top, 1, Math.Max(1, bottom - top));
            return position;
        }

        /// <summary>Moves the dragged column to the drop position, or hides it when dropped off the headers.</summary>
        internal virtual void ApplyDrop(PositionInfo position)
        {
            var column = DragObject as GridColumn;
            if (column == null)
                return;
            if (position.Index < 0)
            {
                column.Visible = false;
                return;
            }
            int current = column.VisibleIndex;
            int target = position.Index;
            if (current >= 0 && current < target)
                target--;
            if (target != current)
                column.VisibleIndex = target;
        }
    }
}
