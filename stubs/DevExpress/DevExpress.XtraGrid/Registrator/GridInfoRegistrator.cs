// Stands in for the DevExpress grid: the registration of the grid view kind.
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.Drawing;
using DevExpress.XtraGrid.Views.Grid.Handler;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Registrator
{
    /// <summary>The grid view kind: grid views with a grid layout, handler and painter.</summary>
    public class GridInfoRegistrator : BaseInfoRegistrator
    {
        /// <inheritdoc />
        public override string ViewName => "GridView";

        /// <inheritdoc />
        public override BaseView CreateView(GridControl grid)
        {
            return new GridView(grid);
        }

        /// <inheritdoc />
        public override BaseViewInfo CreateViewInfo(BaseView view)
        {
            return new GridViewInfo((GridView)view);
        }

        /// <inheritdoc />
        public override BaseViewHandler CreateHandler(BaseView view)
        {
            return new GridHandler((GridView)view);
        }

        /// <inheritdoc />
        public override BaseViewPainter CreatePainter(BaseView view)
        {
            return new GridPainter((GridView)view);
        }
    }
}
