using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using System;

namespace QUAREVIA.Market.UI.Accessories.StackedOrders.Grid
{
    /// <summary>
    /// Registers <see cref="OrdersGridView"/> under <see cref="OrdersGrid.GRID_VIEW_NAME"/>: the standard grid
    /// parts with the <see cref="OrdersGridPainter"/>, which outlines the focused or hot-tracked row.
    /// </summary>
    internal sealed class OrdersGridViewInfoRegistrator : GridInfoRegistrator
    {
        public override String ViewName
        {
            get
            {
                return OrdersGrid.GRID_VIEW_NAME;
            }
        }

        public override BaseView CreateView(GridControl grid)
        {
            return new OrdersGridView(grid);
        }

        public override BaseViewPainter CreatePainter(BaseView view)
        {
            return new OrdersGridPainter((OrdersGridView)view);
        }
    }
}
