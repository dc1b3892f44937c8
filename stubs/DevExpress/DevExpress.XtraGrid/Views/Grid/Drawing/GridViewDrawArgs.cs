// Stands in for the DevExpress grid: the paint data of a grid view.
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid.Drawing
{
    /// <summary>The paint data of a grid view: the cache of the paint pass, the laid out view and the bounds.</summary>
    public class GridViewDrawArgs : ViewDrawArgs
    {
        /// <summary>Creates the paint data.</summary>
        public GridViewDrawArgs(GraphicsCache cache, GridViewInfo viewInfo, Rectangle bounds)
            : base(cache, viewInfo, bounds)
        {
        }

        /// <summary>The laid out grid view.</summary>
        public new GridViewInfo ViewInfo => (GridViewInfo)base.ViewInfo;
    }
}
