// Stands in for the DevExpress grid: the registration of the banded grid view kind.
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.Drawing;
using DevExpress.XtraGrid.Views.BandedGrid.Handler;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Registrator
{
    /// <summary>The banded grid view kind: banded views with a banded layout, handler and painter.</summary>
    public class BandedGridInfoRegistrator : GridInfoRegistrator
    {
        /// <inheritdoc />
        public override string ViewName => "BandedGridView";

        /// <inheritdoc />
        public override BaseView CreateView(GridControl grid)
        {
            return new BandedGridView(grid);
        }

        /// <inheritdoc />
        public override BaseViewInfo CreateViewInfo(BaseView view)
        {
            return new BandedGridViewInfo((BandedGridView)view);
        }

        /// <inheritdoc />
        public override BaseViewHandler CreateHandler(BaseView view)
        {
            return new BandedGridHandler((BandedGridView)view);
        }

        /// <inheritdoc />
        public override BaseViewPainter CreatePainter(BaseView view)
        {
            return new BandedGridPainter((BandedGridView)view);
        }
    }
}
