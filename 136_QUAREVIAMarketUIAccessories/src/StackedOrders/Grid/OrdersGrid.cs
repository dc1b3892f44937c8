/*
 * Grid control that registers the custom orders view alongside the built-in views and holds the
 * row colors and view name shared by the orders grid code.
 */
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Grid;
using System.Drawing;
using System;

namespace QUAREVIA.Market.UI.Accessories.StackedOrders.Grid
{
    internal sealed class OrdersGrid : GridControl
    {
        protected override void RegisterAvailableViewsCore(InfoCollection collection)
        {
            base.RegisterAvailableViewsCore(collection);
            // Added after the base registration, so the standard views stay available as well.
            collection.Add(new OrdersGridViewInfoRegistrator());
        }

        #region Style
        /// <summary>
        /// OrdersGridPainter uses ROW_OUTLINE_COLOR to outline the focused or hot-tracked row.
        /// </summary>
        internal static readonly Color
            ROW_COLOR = Color.FromArgb(0xCC,0xCC,0xCC),
            ROW_HIGHLIGHT_COLOR = Color.FromArgb(0xDD,0xDD,0xDD), 
            ROW_NOT_ALLOW_ORDER_MODIFYING_FORE_COLOR = Color.FromArgb(0x66,0x66,0x66),
            ROW_SELECTED_COLOR = Color.FromArgb(0xEE,0xEE,0xEE), 
            ROW_OUTLINE_COLOR = Color.FromArgb(0xFF, 0x66, 0x00);
            
        #endregion

        internal static readonly String GRID_VIEW_NAME = "OrdersGridView";
    }
}
