using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView
{
    /// <summary>
    /// The kind of the themed banded view: makes the view, its layout, painter and input handler.
    /// Grids register it under <see cref="ThemedBandedGridViewBase.THEMED_VIEW_NAME"/>; a derived
    /// registrator registered later replaces the parts.
    /// </summary>
    public class ThemedBandedGridViewInfoRegistrator : BandedGridInfoRegistrator
    {
        /// <inheritdoc/>
        public override string ViewName
        {
            get { return ThemedBandedGridViewBase.THEMED_VIEW_NAME; }
        }

        /// <inheritdoc/>
        public override BaseView CreateView(DevExpress.XtraGrid.GridControl grid)
        {
            return new ThemedBandedGridView(grid);
        }

        /// <inheritdoc/>
        public override BaseViewInfo CreateViewInfo(BaseView view)
        {
            return new ThemedBandedGridViewInfo((ThemedBandedGridViewBase)view);
        }

        /// <inheritdoc/>
        public override BaseViewHandler CreateHandler(BaseView view)
        {
            return new ThemedBandedGridHandler((ThemedBandedGridViewBase)view);
        }

        /// <inheritdoc/>
        public override BaseViewPainter CreatePainter(BaseView view)
        {
            return new ThemedBandedGridViewPainter((ThemedBandedGridViewBase)view);
        }
    }
}
