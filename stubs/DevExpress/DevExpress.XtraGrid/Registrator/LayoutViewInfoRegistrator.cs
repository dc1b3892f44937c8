// Stands in for the DevExpress grid: the registration of the card layout view kind.
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views.Layout.Drawing;
using DevExpress.XtraGrid.Views.Layout.Handler;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;

namespace DevExpress.XtraGrid.Registrator
{
    /// <summary>The card layout view kind: layout views with a card layout, handler and painter.</summary>
    public class LayoutViewInfoRegistrator : BaseInfoRegistrator
    {
        /// <inheritdoc />
        public override string ViewName => "LayoutView";

        /// <inheritdoc />
        public override BaseView CreateView(GridControl grid)
        {
            return new LayoutView(grid);
        }

        /// <inheritdoc />
        public override BaseViewInfo CreateViewInfo(BaseView view)
        {
            return new LayoutViewInfo((LayoutView)view);
        }

        /// <inheritdoc />
        public override BaseViewHandler CreateHandler(BaseView view)
        {
            return new LayoutViewHandler((LayoutView)view);
        }

        /// <inheritdoc />
        public override BaseViewPainter CreatePainter(BaseView view)
        {
            return new LayoutViewPainter((LayoutView)view);
        }
    }
}
