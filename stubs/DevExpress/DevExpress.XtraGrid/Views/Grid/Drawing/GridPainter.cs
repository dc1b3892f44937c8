// Stands in for the DevExpress grid: the painter of a grid view (border, headers, rows, cells, focus, sizer line, drop target).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.Handler;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid.Drawing
{
    /// <summary>
    /// Draws a grid view from its layout: the border, the header panels, each row through
    /// <see cref="DrawRow"/>, each cell through <see cref="DrawRegularRowCell"/> (which raises
    /// CustomDrawCell) and <see cref="DrawCellEdit"/> (which paints the cell's editor), the
    /// empty space (raising CustomDrawEmptyForeground for an empty view), the focus frame, the
    /// sizer line while a column is sized and the drop target while a header is dragged.
    /// </summary>
    public class GridPainter : BaseViewPainter
    {
        /// <summary>Whether the sizer line is shown; <see cref="DrawSizerLine"/> is called once to show it and once to hide it.</summary>
        protected bool sizerLineVisible;

        private Rectangle _sizerLineBounds;

        /// <summary>Creates the painter of a grid view.</summary>
        public GridPainter(GridView view)
            : base(view)
        {
        }

        /// <summary>The view painted.</summary>
        public new GridView View => (GridView)base.View;

        /// <summary>Draws the whole view.</summary>
        public override void Draw(ViewDrawArgs e)
        {
            var args = e as GridViewDrawArgs ?? new GridViewDrawArgs(e.Cache, (GridViewInfo)e.ViewInfo, e.Bounds);
            GridViewInfo viewInfo = args.ViewInfo;
            if (viewInfo == null)
                return;
            DrawHeaderPanels(args);
            DrawRows(args);
            DrawEmptyArea(args);
            DrawBorder(args);
            drawDropTarget(args);
            if (!_sizerLineBounds.IsEmpty)
                args.Cache.FillRectangle(SystemColors.ControlDarkDark, _sizerLineBounds);
        }

        /// <summary>Shows the sizer line where a column or band is being sized when it is hidden, and hides it when it is shown.</summary>
        public virtual void DrawSizerLine()
        {
            Point start = BaseViewInfo.EmptyPoint;
            Point end = BaseViewInfo.EmptyPoint;
            CalcSizingPoints(ref start, ref end);
            if (!_sizerLineBounds.IsEmpty)
                View.InvalidateRect(Rectangle.Inflate(_sizerLineBounds, 1, 0));
            if (start.X == BaseViewInfo.EmptyPoint.X)
            {
                _sizerLineBounds = Rectangle.Empty;
                return;
            }
            _sizerLineBounds = sizerLineVisible ? Rectangle.Empty : new Rectangle(start.X, start.Y, 2, Math.Max(0, end.Y - start.Y));
            if (!_sizerLineBounds.IsEmpty)
                View.InvalidateRect(Rectangle.Inflate(_sizerLineBounds, 1, 0));
        }

        /// <summary>Shows the sizer line if hidden.</summary>
        internal void ShowSizerLine()
        {
            if (sizerLineVisible)
                return;
            DrawSizerLine();
            sizerLineVisible = true;
        }

        /// <summary>Hides the sizer line if shown.</summary>
        internal void HideSizerLine()
        {
            if (!sizerLineVisible)
                return;
            DrawSizerLine();
            sizerLineVisible = false;
        }

        /// <summary>The top and bottom points of the sizer line at the edge being dragged, or empty points when nothing is sized.</summary>
        protected void CalcSizingPoints(ref Point start, ref Point end)
        {
            GridHandler handler = View.GridHandler;
            var viewInfo = View.ViewInfoCore as GridViewInfo;
            if (handler == null || viewInfo == null || !handler.IsSizing)
            {
                start = BaseViewInfo.EmptyPoint;
                end = BaseViewInfo.EmptyPoint;
                return;
            }
            int x = handler.SizingX;
            start = new Point(x, viewInfo.ViewRects.Client.Top);
            end = new Point(x, viewInfo.ViewRects.Client.Bottom);
        }

        /// <summary>Draws one row: its indicator, background, cells, grid lines and focus frame.</summary>
        protected virtual void DrawRow(GridViewDrawArgs e, GridRowInfo ri)
        {
            GridViewInfo viewInfo = e.ViewInfo;
            if (!ri.IndicatorBounds.IsEmpty)
                drawIndicator(e, ri);
            Color back = ri.BaseAppearance.GetBackColor();
            if (!back.IsEmpty)
                e.Cache.FillRectangle(back, Rectangle.Intersect(ri.DataBounds, scrollableArea(viewInfo)));
            var dataRow = ri as GridDataRowInfo;
            if (dataRow != null)
            {
                foreach (GridCellInfo cell in dataRow.Cells)
                {
                    Rectangle clip = Rectangle.Intersect(cell.Bounds, cellArea(viewInfo, cell));
                    if (clip.Width <= 0 || clip.Height <= 0 || !e.Graphics.IsVisible(clip))
                        continue;
                    GraphicsState state = e.Graphics.Save();
                    try
                    {
                        e.Graphics.SetClip(clip, CombineMode.Intersect);
                        DrawRegularRowCell(e, cell);
                    }
                    finally
                    {
                        e.Graphics.Restore(state);
                    }
                }
                drawGridLines(e, dataRow);
            }
            drawRowFocus(e, ri);
        }

        /// <summary>Draws one cell: raises CustomDrawCell, and unless a handler drew the cell, paints its editor with the text the handler left.</summary>
        protected virtual void DrawRegularRowCell(GridViewDrawArgs e, GridCellInfo cell)
        {
            var args = new RowCellCustomDrawEventArgs(e.Cache, cell.Bounds, cell.Appearance, cell.RowHandle, cell.Column, cell.CellValue, cell.DisplayText);
            View.RaiseCustomDrawCell(args);
            cell.CustomDrawHandled = args.Handled;
            if (args.Handled)
                return;
            if (cell.ViewInfo != null && args.DisplayText != cell.DisplayText)
                cell.ViewInfo.SetDisplayText(args.DisplayText);
            DrawCellEdit(e, cell.ViewInfo, cell, cell.Appearance, (cell.State & GridRowCellState.Selected) != 0);
        }

        /// <summary>Paints a cell's editor: the cell's background, then the editor's content in the given appearance.</summary>
        protected virtual void DrawCellEdit(GridViewDrawArgs e, BaseEditViewInfo editInfo, GridCellInfo cell, AppearanceObject appearance, bool isSelectedCell)
        {
            Color under = cell.RowInfo?.BaseAppearance.GetBackColor() ?? Color.Empty;
            Color back = appearance.GetBackColor();
            if (!under.IsEmpty && back.A < 255)
                e.Cache.FillRectangle(under, cell.Bounds);
            if (!back.IsEmpty)
                e.Cache.FillRectangle(back, cell.Bounds);
            if (editInfo == null)
                return;
            editInfo.SetPaintAppearance(appearance);
            editInfo.IsCellSelected = isSelectedCell;
            BaseEditPainter painter = cell.EditPainter ?? editInfo.Item.CreatePainter();
            painter.Draw(new ControlGraphicsInfoArgs(editInfo, e.Cache, editInfo.Bounds));
        }

        /// <summary>Draws the header panels: the band headers of a banded view, and the column headers.</summary>
        internal virtual void DrawHeaderPanels(GridViewDrawArgs e)
        {
            GridViewInfo viewInfo = e.ViewInfo;
            if (viewInfo.ViewRects.ColumnPanel.Height <= 0)
                return;
            foreach (GridColumnInfoArgs info in viewInfo.ColumnsInfo)
                DrawColumnHeader(e, info);
        }

        /// <summary>Draws a column header: background, raised edges, caption and sort glyph.</summary>
        internal void DrawColumnHeader(GridViewDrawArgs e, GridColumnInfoArgs info)
        {
            GridViewInfo viewInfo = e.ViewInfo;
            Rectangle clip = info.Type == GridColumnInfoType.ColumnBody && !viewInfo.IsFixedColumn(info.Column)
                ? Rectangle.Intersect(info.Bounds, scrollableArea(viewInfo))
                : Rectangle.Intersect(info.Bounds, viewInfo.ViewRects.Client);
            if (clip.Width <= 0 || clip.Height <= 0)
                return;
            GraphicsState state = e.Graphics.Save();
            try
            {
                e.Graphics.SetClip(clip, CombineMode.Intersect);
                DrawHeaderBox(e.Cache, info.Bounds, info.Appearance, info.Type == GridColumnInfoType.ColumnBody ? info.Caption : null,
                    info.Column != null ? info.Column.SortOrder : ColumnSortOrder.None);
            }
            finally
            {
                e.Graphics.Restore(state);
            }
        }

        /// <summary>Draws a raised header box with a caption and an optional sort glyph.</summary>
        internal static void DrawHeaderBox(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, string caption, ColumnSortOrder sortOrder)
        {
            // This stub always paints a header box with fixed system colours and hand-drawn raised
            // edges, whatever the view's look and feel or skin; DevExpress draws headers and the
            // row indicator through its look-and-feel and skin painters, so their real look can
            // differ.
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;
            Color back = appearance.GetBackColor();
            cache.FillRectangle(back.IsEmpty ? SystemColors.Control : back, bounds);
            Graphics g = cache.Graphics;
            g.DrawLine(cache.GetPen(SystemColors.ControlLightLight), bounds.Left, bounds.Top, bounds.Right - 2, bounds.Top);
            g.DrawLine(cache.GetPen(SystemColors.ControlLightLight), bounds.Left, bounds.Top, bounds.Left, bounds.Bottom - 2);
            g.DrawLine(cache.GetPen(SystemColors.ControlDark), bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
            g.DrawLine(cache.GetPen(SystemColors.ControlDark), bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
            if (string.IsNullOrEmpty(caption))
                return;
            Rectangle text = Rectangle.Inflate(bounds, -4, -1);
            if (sortOrder != ColumnSortOrder.None && text.Width > 16)
            {
                text.Width -= 12;
                drawSortGlyph(cache, new Rectangle(text.Right + 2, bounds.Top + (bounds.Height - 6) / 2, 8, 6), sortOrder == ColumnSortOrder.Ascending);
            }
            var options = new TextOptions(HorzAlignment.Near, VertAlignment.Center, WordWrap.NoWrap, Trimming.EllipsisCharacter);
            using (StringFormat format = appearance.GetTextOptions().GetStringFormat(options))
                appearance.DrawString(cache, caption, text, appearance.GetFont(), format);
        }

        /// <summary>Draws the rows.</summary>
        internal void DrawRows(GridViewDrawArgs e)
        {
            GridViewInfo viewInfo = e.ViewInfo;
            GraphicsState state = e.Graphics.Save();
            try
            {
                e.Graphics.SetClip(viewInfo.ViewRects.Rows, CombineMode.Intersect);
                foreach (GridRowInfo row in viewInfo.RowsInfo)
                {
                    if (!e.Graphics.IsVisible(row.TotalBounds))
                        continue;
                    viewInfo.UpdateBeforePaint(row);
                    DrawRow(e, row);
                }
            }
            finally
            {
                e.Graphics.Restore(state);
            }
        }

        /// <summary>Fills the space below and right of the rows, and lets an empty view's CustomDrawEmptyForeground handlers draw on it.</summary>
        internal void DrawEmptyArea(GridViewDrawArgs e)
        {
            GridViewInfo viewInfo = e.ViewInfo;
            GridViewRects rects = viewInfo.ViewRects;
            AppearanceObject empty = View.GetEmptyAppearance();
            Color back = empty.GetBackColor();
            if (!rects.EmptyRows.IsEmpty)
                e.Cache.FillRectangle(back, rects.EmptyRows);
            if (rects.DataRectRight < rects.Client.Right && !viewInfo.RowsInfo.IsEmpty)
            {
                int top = viewInfo.RowsInfo[0].TotalBounds.Top;
                int bottom = viewInfo.RowsInfo[viewInfo.RowsInfo.Count - 1].TotalBounds.Bottom;
                e.Cache.FillRectangle(back, new Rectangle(rects.DataRectRight, top, rects.Client.Right - rects.DataRectRight, Math.Min(bottom, rects.Rows.Bottom) - top));
            }
            if (rects.Scroll.Right > rects.Client.Right && rects.Scroll.Bottom > rects.Client.Bottom)
                e.Cache.FillRectangle(SystemColors.Control, new Rectangle(rects.Client.Right, rects.Client.Bottom, rects.Scroll.Right - rects.Client.Right, rects.Scroll.Bottom - rects.Client.Bottom));
            if (View.RowCount == 0)
            {
                var args = new CustomDrawEventArgs(e.Cache, rects.Rows, empty);
                View.DoCustomDrawEmptyForeground(args);
            }
        }

        /// <summary>Draws the view's border.</summary>
        internal void DrawBorder(GridViewDrawArgs e)
        {
            Rectangle bounds = e.ViewInfo.ViewRects.Bounds;
            switch (View.BorderStyle)
            {
                case BorderStyles.NoBorder:
                    return;
                case BorderStyles.Style3D:
                    ControlPaint.DrawBorder3D(e.Graphics, bounds, Border3DStyle.Sunken);
                    return;
                default:
                    e.Graphics.DrawRectangle(e.Cache.GetPen(SystemColors.ControlDark), bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                    return;
            }
        }

        /// <summary>The part of the rows area where the columns that scroll sideways show.</summary>
        internal static Rectangle scrollableArea(GridViewInfo viewInfo)
        {
            Rectangle client = viewInfo.ViewRects.Client;
            int left = viewInfo.ViewRects.ColumnPanelLeft;
            return new Rectangle(left, client.Y, Math.Max(0, client.Right - left), client.Height);
        }

        private static Rectangle cellArea(GridViewInfo viewInfo, GridCellInfo cell)
        {
            return viewInfo.IsFixedColumn(cell.Column) ? viewInfo.ViewRects.Rows : Rectangle.Intersect(scrollableArea(viewInfo), viewInfo.ViewRects.Rows);
        }

        private void drawIndicator(GridViewDrawArgs e, GridRowInfo ri)
        {
            bool selected = (ri.RowState & GridRowCellState.Selected) != 0;
            AppearanceObject appearance = View.GetIndicatorAppearance(selected);
            DrawHeaderBox(e.Cache, ri.IndicatorBounds, appearance, null, ColumnSortOrder.None);
            if ((ri.RowState & GridRowCellState.RowFocused) == 0)
                return;
            Rectangle r = ri.IndicatorBounds;
            int size = Math.Min(4, Math.Max(2, r.Height / 4));
            int cx = r.X + r.Width / 2 - 1;
            int cy = r.Y + r.Height / 2;
            e.Graphics.FillPolygon(e.Cache.GetSolidBrush(appearance.GetForeColor()), new[]
            {
                new Point(cx - size / 2, cy - size), new Point(cx - size / 2, cy + size), new Point(cx + size / 2 + 1, cy)
            });
        }

        private void drawGridLines(GridViewDrawArgs e, GridDataRowInfo row)
        {
            GridViewInfo viewInfo = e.ViewInfo;
            Color lineColor = SystemColors.ControlLight;
            foreach (IndentInfo line in row.Lines)
                e.Cache.FillRectangle(line.Appearance?.GetBackColor() ?? lineColor, Rectangle.Intersect(line.Bounds, scrollableArea(viewInfo)));
            if (viewInfo.VertLineWidth <= 0)
                return;
            foreach (GridCellInfo cell in row.Cells)
            {
                var line = new Rectangle(cell.ColumnInfo.Bounds.Right - 1, row.TotalBounds.Top, 1, row.TotalBounds.Height);
                e.Cache.FillRectangle(lineColor, Rectangle.Intersect(line, cellArea(viewInfo, cell)));
            }
        }

        private void drawRowFocus(GridViewDrawArgs e, GridRowInfo ri)
        {
            if ((ri.RowState & GridRowCellState.RowFocused) == 0 || (ri.RowState & GridRowCellState.GridFocused) == 0 || View.IsEditing)
                return;
            Rectangle frame = Rectangle.Empty;
            if (View.FocusRectStyle == DrawFocusRectStyle.RowFocus)
            {
                frame = ri.DataBounds;
            }
            else if (View.FocusRectStyle == DrawFocusRectStyle.CellFocus)
            {
                GridCellInfo cell = e.ViewInfo.GetGridCellInfo(ri.RowHandle, View.FocusedColumn);
                if (cell != null)
                    frame = cell.Bounds;
            }
            if (frame.Width > 2 && frame.Height > 2)
                ControlPaint.DrawFocusRectangle(e.Graphics, frame);
        }

        private void drawDropTarget(GridViewDrawArgs e)
        {
            Dragging.GridDragManager manager = View.GridHandler?.DragManager;
            if (manager == null || manager.TargetBounds.IsEmpty)
                return;
            Rectangle r = manager.TargetBounds;
            if (!manager.TargetArrows)
            {
                e.Graphics.DrawRectangle(e.Cache.GetPen(SystemColors.Highlight, 2), r);
                return;
            }
            Brush brush = e.Cache.GetSolidBrush(Color.Red);
            int x = r.X;
            e.Graphics.FillPolygon(brush, new[] { new Point(x - 5, r.Top), new Point(x + 5, r.Top), new Point(x, r.Top + 6) });
            e.Graphics.FillPolygon(brush, new[] { new Point(x - 5, r.Bottom), new Point(x + 5, r.Bottom), new Point(x, r.Bottom - 6) });
        }

        private static void drawSortGlyph(GraphicsCache cache, Rectangle r, bool ascending)
        {
            Point[] points = ascending
                ? new[] { new Point(r.Left, r.Bottom), new Point(r.Right, r.Bottom), new Point(r.Left + r.Width / 2, r.Top) }
                : new[] { new Point(r.Left, r.Top), new Point(r.Right, r.Top), new Point(r.Left + r.Width / 2, r.Bottom) };
            cache.Graphics.FillPolygon(cache.GetSolidBrush(SystemColors.ControlDarkDark), points);
        }
    }
}
