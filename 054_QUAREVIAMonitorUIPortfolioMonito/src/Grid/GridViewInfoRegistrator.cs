/*
 * Supplies the grid's view, view info, painter and handler, binding the monitor-specific
 * GridViewInfoMonitor and GridPainterDevExpress into the themed banded grid. Each factory casts
 * its incoming view with "as", so a view of another type reaches the constructor as null.
 */
using QUAREVIA.Framework.UI.Controls.Table;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
    internal sealed class GridViewInfoRegistrator : ThemedBandedGridViewInfoRegistrator
    {
        public override BaseViewInfo CreateViewInfo(BaseView view)
        {
            // This view info keeps the per-font symbol caches and the row-order flag that vertical
            // scroll recalculation checks.
            return new GridViewInfoMonitor(view as GridView);
        }

        public override BaseView CreateView(DevExpress.XtraGrid.GridControl grid)
        {
            return new GridView(grid);
        }

        public override BaseViewPainter CreatePainter(BaseView view)
        {
            return new GridPainterDevExpress(view as GridView);
        }

        public override BaseViewHandler CreateHandler(BaseView view)
        {
            return new CustomGridHandler(view as ThemedBandedGridView);
        }
    }
}
