using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using System;

namespace QUAREVIA.Market.UI.Accessories.StackedOrders.Grid
{
    /// <summary>
    /// The stacked orders grid view: a grid view registered under <see cref="OrdersGrid.GRID_VIEW_NAME"/>,
    /// so that <see cref="OrdersGrid"/> gives it the <see cref="OrdersGridPainter"/>.
    /// </summary>
    internal sealed class OrdersGridView : GridView
    {
        /// <summary>Creates a view that is not yet hosted by a grid (designer code sets it as the grid's main view).</summary>
        public OrdersGridView()
        {
        }

        /// <summary>Creates a view hosted by the given grid.</summary>
        public OrdersGridView(GridControl grid)
            : base(grid)
        {
        }

        /// <summary>The name the view's parts are registered under.</summary>
        protected override String ViewName
        {
            get
            {
                return OrdersGrid.GRID_VIEW_NAME;
            }
        }
    }
}
