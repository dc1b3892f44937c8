// Stands in for the DevExpress grid: the paint data of a banded grid view.
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.Drawing;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.BandedGrid.Drawing
{
    /// <summary>The paint data of a banded view.</summary>
    public class BandedGridViewDrawArgs : GridViewDrawArgs
    {
        /// <summary>Creates the paint data.</summary>
        public BandedGridViewDrawArgs(GraphicsCache cache, GridViewInfo viewInfo, Rectangle bounds)
            : base(cache, viewInfo, bounds)
        {
        }

        /// <summary>The laid out banded view.</summary>
        public new BandedGridViewInfo ViewInfo => base.ViewInfo as BandedGridViewInfo;
    }
}
