using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid.Drawing;
using DevExpress.XtraGrid.Views.Grid.Drawing;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>
    /// Paints a <see cref="ThemedBandedGridViewBase"/>: the first column as row headers with their
    /// custom buttons, the focused cell in the selection colours, the selected band and the sort
    /// direction of a sorting band, and lets the view's handlers draw over rows and band headers.
    /// </summary>
    public class ThemedBandedGridViewPainter : BandedGridPainter
    {
        /// <summary>Creates the painter of <paramref name="view"/>.</summary>
        public ThemedBandedGridViewPainter(ThemedBandedGridViewBase view)
            : base(view)
        {
        }

        private ThemedBandedGridViewBase ThemedView
        {
            get { return (ThemedBandedGridViewBase)View; }
        }

        /// <inheritdoc/>
        protected override void DrawRow(GridViewDrawArgs e, GridRowInfo ri)
        {
            base.DrawRow(e, ri);
            var view = ThemedView;
            drawRowHeaderButton(e, ri, view);
            view.RaiseCustomDrawRow(new CustomDrawRowEventArgs(e, ri));
        }

        /// <inheritdoc/>
        protected override void DrawRegularRowCell(GridViewDrawArgs e, GridCellInfo cell)
        {
            var view = ThemedView;
            var style = view.TableStyle;
            if (view.IsHeaderColumn(cell.Column))
            {
                cell.Appearance.BackColor = style.HeaderBackColor;
                cell.Appearance.ForeColor = style.HeaderTextColor;
            }
            else if (view.DrawFocusedCellSelection && cell.RowHandle == view.FocusedRowHandle && cell.Column == view.FocusedColumn)
            {
                cell.Appearance.BackColor = style.SelectionBackColor;
                cell.Appearance.ForeColor = style.SelectionForeColor;
            }
            base.DrawRegularRowCell(e, cell);
        }

        /// <inheritdoc/>
        protected override void DrawBandCore(BandedGridViewDrawArgs e, GridBandInfoArgs bi)
        {
            var view = ThemedView;
            var appearance = bi.Appearance;
            if (bi.Band != null && bi.Band == view.SelectedBand)
            {
                // A copy, so the band's own appearance keeps its colours once it is deselected.
                var selected = new AppearanceObject();
                selected.Assign(appearance);
                selected.BackColor = view.TableStyle.SelectionBackColor;
                selected.ForeColor = view.TableStyle.SelectionForeColor;
                bi.Appearance = selected;
            }
            try
            {
                var args = new ThemedBandedGridViewCustomDrawArgs<BandedGridViewDrawArgs>(e, () => drawBand(e, bi));
                if (!view.RaiseCustomDrawBandPanel(args))
                {
                    args.DefaultDraw();
                }
            }
            finally
            {
                bi.Appearance = appearance;
            }
        }

        private void drawBand(BandedGridViewDrawArgs e, GridBandInfoArgs bi)
        {
            base.DrawBandCore(e, bi);
            var view = ThemedView;
            var style = view.TableStyle;
            var bounds = bi.Bounds;
            if (bounds.Width <= 1 || bounds.Height <= 1)
            {
                return;
            }
            e.Graphics.DrawLine(e.Cache.GetPen(style.HeaderSplitterLeftColor), bounds.X, bounds.Y, bounds.X, bounds.Bottom - 1);
            e.Graphics.DrawLine(e.Cache.GetPen(style.HeaderSplitterRightColor), bounds.Right - 1, bounds.Y, bounds.Right - 1, bounds.Bottom - 1);
            if (!view.SupressDefaultHeaderBottomLineDrawing)
            {
                e.Graphics.DrawLine(e.Cache.GetPen(style.RowColumnDividerColor), bounds.X, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
            }
            if (view.DrawSortingShape && view.AllowSortUsingBands)
            {
                var column = ThemedBandedGridViewBase.GetFirstChildVisibleColumn(bi.Band);
                if (column != null && column.SortOrder != ColumnSortOrder.None)
                {
                    drawSortShape(e, bounds, column.SortOrder, bi.Appearance.GetForeColor());
                }
            }
        }

        private static void drawSortShape(BandedGridViewDrawArgs e, Rectangle bounds, ColumnSortOrder order, Color color)
        {
            const int size = 7;
            int x = bounds.Right - size - 5;
            int y = bounds.Y + (bounds.Height - size / 2) / 2;
            if (x <= bounds.X)
            {
                return;
            }
            var points = order == ColumnSortOrder.Ascending
                ? new[] { new Point(x, y + size / 2), new Point(x + size, y + size / 2), new Point(x + size / 2, y - 1) }
                : new[] { new Point(x, y), new Point(x + size, y), new Point(x + size / 2, y + size / 2 + 1) };
            var mode = e.Graphics.SmoothingMode;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.FillPolygon(e.Cache.GetSolidBrush(color), points);
            e.Graphics.SmoothingMode = mode;
        }

        private static void drawRowHeaderButton(GridViewDrawArgs e, GridRowInfo ri, ThemedBandedGridViewBase view)
        {
            var button = view.RequestRowHeaderCustomButton(ri.RowHandle);
            if (button == TableButton.None)
            {
                return;
            }
            var cell = e.ViewInfo.GetGridCellInfo(ri.RowHandle, view.firstVisibleColumn());
            if (cell == null)
            {
                return;
            }
            var r = ThemedBandedGridViewBase.GetRowHeaderButtonBounds(cell.Bounds);
            var color = view.TableStyle.HeaderTextColor;
            e.Cache.FillRectangle(view.TableStyle.HeaderBackColor, r);
            var pen = e.Cache.GetPen(color);
            e.Graphics.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
            int midX = r.X + r.Width / 2;
            int midY = r.Y + r.Height / 2;
            e.Graphics.DrawLine(pen, r.X + 2, midY, r.Right - 3, midY);
            if (button == TableButton.Plus)
            {
                e.Graphics.DrawLine(pen, midX, r.Y + 2, midX, r.Bottom - 3);
            }
        }
    }
}
