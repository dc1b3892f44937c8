/*
 * Sends painting of banded grid views to a GridPainterGdi and lets the themed base painter handle
 * any call that lacks banded draw arguments or a GDI painter. The GDI painter is created on the
 * first banded call and then reused. Creating it needs the view's control to be this namespace's
 * GridControl and its view info to be a CustomPaint.GridViewInfo. Until both checks pass, each
 * call tries again and falls back to the base. The internal Do* wrappers let the GDI painter call
 * protected base drawing methods.
 */
using System.Drawing;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint;
using QUAREVIA.Framework.UI.Controls.Table;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using DevExpress.Utils;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.Drawing;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
    /// <summary>
    /// Grid painter, which delegates drawing of banded views, rows and cells to the GDI painter
    /// and falls back to the themed DevExpress painter otherwise.
    /// </summary>
    internal sealed class GridPainterDevExpress : ThemedBandedGridViewPainter
    {
        private GridPainterGdi _painter;

        public GridPainterDevExpress(GridView view) : base(view)
        {
        }

        public override void Draw(ViewDrawArgs e)
        {
            // Non-banded arguments, or no GDI painter, fall back to base drawing; DrawRow and
            // DrawRegularRowCell below choose the same way.
            var bandedGridArgs = e as BandedGridViewDrawArgs;
            var painter = bandedGridArgs == null ? null : getOrCreateGdiPainter();

            if (painter != null)
            {
                painter.Draw(bandedGridArgs);
            }
            else
            {
                base.Draw(e);
            }
        }

        protected override void DrawRow(GridViewDrawArgs e, GridRowInfo rowInfo)
        {
            var bandedGridArgs = e as BandedGridViewDrawArgs;
            var painter = bandedGridArgs == null ? null : getOrCreateGdiPainter();

            if (painter != null)
            {
                painter.DrawRow(bandedGridArgs, rowInfo);
            }
            else
            {
                base.DrawRow(e, rowInfo);
            }
        }

        protected override void DrawRegularRowCell(GridViewDrawArgs e, GridCellInfo cellInfo)
        {
            var bandedGridArgs = e as BandedGridViewDrawArgs;
            var painter = bandedGridArgs == null ? null : getOrCreateGdiPainter();

            if (painter != null)
            {
                painter.DrawCell(bandedGridArgs, cellInfo);
            }
            else
            {
                base.DrawRegularRowCell(e, cellInfo);
            }
        }

        public override void DrawSizerLine()
        {
            var gridInfo = View.GetViewInfo() as CustomPaint.GridViewInfo;
            
            var pickStart = BaseViewInfo.EmptyPoint;
            var pickEnd = BaseViewInfo.EmptyPoint;

            CalcSizingPoints(ref pickStart, ref pickEnd);
            
            // If CalcSizingPoints leaves pickStart at the empty point there is no line to draw.
            if (pickStart.X == BaseViewInfo.EmptyPoint.X)
            {
                return;
            }
            // A line whose x lies outside the client area is not drawn.
            if (pickStart.X < gridInfo.ViewRects.Client.X || pickStart.X > gridInfo.ViewRects.Client.Right)
            {
                return;
            }
            // The previous line's area is invalidated so it gets repainted before a new rectangle
            // is stored.
            if (!gridInfo.SizerLineRectangle.IsEmpty)
            {
                View.InvalidateRect(gridInfo.SizerLineRectangle);
            }

            // Two pixels wide and spans pickStart to pickEnd vertically: points (50, 20) and (50,
            // 300) give a 2x280 rectangle at (50, 20). It is stored only when sizerLineVisible is
            // false; otherwise the stored rectangle is cleared. The stored rectangle is then
            // invalidated.
            var rect = new Rectangle(pickStart.X, pickStart.Y, 2, pickEnd.Y - pickStart.Y);
            gridInfo.SizerLineRectangle = !sizerLineVisible ? rect : Rectangle.Empty;
            View.InvalidateRect(gridInfo.SizerLineRectangle);
        }

        #region GridPainterGdi accessor wrappers

        /// <summary>
        /// Exposes protected base band drawing so GridPainterGdi can call it; the two wrappers
        /// below do the same for cell editors and table buttons.
        /// </summary>
        internal void DoDrawBandCore(BandedGridViewDrawArgs e, GridBandInfoArgs bi)
        {
            base.DrawBandCore(e, bi);
        }

        internal void DoDrawCellEdit(GridViewDrawArgs e, BaseEditViewInfo editInfo, GridCellInfo cell, AppearanceObject appearance, bool isSelectedCell)
        {
            base.DrawCellEdit(e, editInfo, cell, appearance, isSelectedCell);
        }

        internal void DoDrawTableButton(Graphics graphics, TableButton tableButton, Rectangle fitRect)
        {
            base.DrawTableButton(graphics, tableButton, fitRect);
        }

        #endregion

        private GridPainterGdi getOrCreateGdiPainter()
        {
            // A null result is not cached, so the checks below run again on the next draw call.
            if (_painter != null)
            {
                return _painter;
            }
            var view = (GridView)View;
            var controlSmart = view.GridControl as GridControl;

            if (controlSmart == null)
            {
                return null;
            }

            var gridView = view.GetViewInfo() as CustomPaint.GridViewInfo;
            if (gridView == null)
            {
                return null;
            }

            _painter = new GridPainterGdi(controlSmart, view, this);
            return _painter;
        }
    }
}
