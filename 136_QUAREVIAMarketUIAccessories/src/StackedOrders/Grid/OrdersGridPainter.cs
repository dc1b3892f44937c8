/*
 * Paints an orange outline over the standard row painting, around a data row that is either under
 * the mouse or both focused and selected while the grid has focus; group rows keep their normal
 * look.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.Drawing;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace QUAREVIA.Market.UI.Accessories.StackedOrders.Grid
{
    internal sealed class OrdersGridPainter : GridPainter
    {
        public OrdersGridPainter(OrdersGridView view)
			: base(view)
        {
        }

		internal OrdersGridView View
		{
			get
			{
				return (OrdersGridView)base.View;
			}
		}

        protected override void DrawRow(GridViewDrawArgs e, GridRowInfo ri)
        {
            // The base painter runs first so the outline stays on top of the row background and
            // text.
            base.DrawRow(e, ri);
            if (!ri.IsGroupRow)
            {
                if (isRowFocused(ri) || this.isRowHighlighted(ri))
				{
					Rectangle r = ri.DataBounds;
					// GDI+ draws a rectangle one pixel wider and taller than its size, so it is
					// shrunk when grid lines are shown; e.g. width 200 becomes 199, which covers
					// exactly the row's 200 pixels.
					if (this.View.ShowVerticalLines)
					{
						r.Width--;
					}
					if (this.View.ShowHorizontalLines)
					{
						r.Height--;
					}

					XPaint.Graphics.DrawRectangle(e.Graphics, e.Cache.GetPen(OrdersGrid.ROW_OUTLINE_COLOR), r);
				}
            }
        }

        private bool isRowHighlighted(GridRowInfo ri)
        {
            return this.View.HotTrackRow == ri.RowHandle;
        }

        private static bool isRowFocused(GridRowInfo ri)
        {
            return ((ri.RowState & GridRowCellState.GridFocused) != 0) &&
                ((ri.RowState & GridRowCellState.Selected) != 0);
        }
    }
}
