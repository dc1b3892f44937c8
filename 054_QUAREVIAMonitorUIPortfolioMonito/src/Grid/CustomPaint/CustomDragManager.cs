/*
 * Drag manager for a banded grid that draws the drop target as a frame rectangle instead of
 * arrows. The frame is stored in the view info's DragFrameRectangle. Both showing and hiding go
 * through ShowTargetCore at LastPosition, and _isDropTargetHighlighted stops either from running
 * twice in a row. Before the old and new areas are invalidated for repaint, the frame is trimmed
 * to the client area and the column panel and then shrunk by one pixel on each side.
 */
using System.Drawing;

using DevExpress.XtraGrid.Dragging;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint
{
    internal sealed class CustomDragManager : BandedGridDragManager
    {
        private bool _isDropTargetHighlighted;

        public CustomDragManager(BandedGridView view)
            : base(view)
        {
        }

        public new GridViewInfo ViewInfo
        {
            get { return base.ViewInfo as GridViewInfo; }
        }

        protected override bool UseArrows
        {
            get { return false; }
        }

        public override void ShowDropTargetHighlighting()
        {
            if (_isDropTargetHighlighted)
                return;
            ShowTargetCore(LastPosition, false);
        }

        public override bool HideDropTargetHighlighting()
        {
            if (!_isDropTargetHighlighted)
                return false;
            ShowTargetCore(LastPosition, true);
            return true;
        }

        protected override void ShowTargetCore(PositionInfo info, bool hide)
        {
            if (info.Bounds.IsEmpty)
                return;

            if (!info.Valid)
            {
                // An invalid position draws nothing, but when hiding it still clears a frame left
                // from an earlier show.
                if (hide)
                {
                    View.InvalidateRect(ViewInfo.DragFrameRectangle);
                    ViewInfo.DragFrameRectangle = Rectangle.Empty;
                }
                return;
            }

            Rectangle rect = info.Bounds;
            // Trims to the client's right edge and the column panel's left edge; e.g. bounds X=10,
            // width 100 (right 110) with panel left 30 become X=30, width 80.
            if (rect.Right > ViewInfo.ViewRects.Client.Right)
                rect.Width = ViewInfo.ViewRects.Client.Right - rect.X;
            if (rect.Left < ViewInfo.ViewRects.ColumnPanelLeft)
            {
                rect.X = ViewInfo.ViewRects.ColumnPanelLeft;
                rect.Width = info.Bounds.Right - rect.Left;
            }

            // A target lying wholly outside the panel ends with no width, so nothing is drawn and
            // the highlight flag is left unchanged.
            if (rect.Width < 1)
                return;
            rect.Inflate(-1, -1);

            if (hide)
                View.InvalidateRect(ViewInfo.DragFrameRectangle);
            ViewInfo.DragFrameRectangle = hide ? Rectangle.Empty : rect;
            View.InvalidateRect(rect);
            _isDropTargetHighlighted = !hide;
        }
    }
}
