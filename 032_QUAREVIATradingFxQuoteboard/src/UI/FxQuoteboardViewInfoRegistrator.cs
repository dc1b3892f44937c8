/*
 * Registers the FXQB view name with the grid and creates FxQuoteboardLayoutViewInfo for views of
 * that name.
 */
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;

namespace QUAREVIA.Trading.FxQuoteboard.UI
{
    /// <summary>
    /// Creates <see cref="FxQuoteboardLayoutViewInfo"/> instances.
    /// </summary>
    internal sealed class FxQuoteboardViewInfoRegistrator : LayoutViewInfoRegistrator
    {
        #region · Overridden Members ·

        public override DevExpress.XtraGrid.Views.Base.ViewInfo.BaseViewInfo CreateViewInfo(BaseView view)
        {
            // The cast assumes the view is an FxQuoteboardLayoutView; any other view type throws
            // here.
            return new FxQuoteboardLayoutViewInfo((FxQuoteboardLayoutView)view);
        }

        public override string ViewName
        {
            get { return FxQuoteboardLayoutView.VIEW_NAME; }
        }
        #endregion
    }
}
