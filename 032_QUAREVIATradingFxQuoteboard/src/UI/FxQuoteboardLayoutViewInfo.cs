/*
 * View info for the layout view that hides the vertical scroll bar before each outermost layout
 * calculation.
 */
using System.Drawing;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;

namespace QUAREVIA.Trading.FxQuoteboard.UI
{
    /// <summary>
    /// Solves a problem when <see cref="LayoutView"/> blinks during initialization.
    /// </summary>
    internal sealed class FxQuoteboardLayoutViewInfo : LayoutViewInfo
    {
        #region · Constructor(s) ·

        public FxQuoteboardLayoutViewInfo(FxQuoteboardLayoutView view) : base(view)
        {
            _view = view;
            _isScrollBarVisibilityReset = false;
        }

        #endregion

        #region · Overridden Methods ·

        public override void Calc(Graphics g, Rectangle bounds)
        {
            // A Calc reached while another Calc of this instance is still running skips the reset
            // and calculates directly.
            if (_isScrollBarVisibilityReset)
            {
                base.Calc(g, bounds);
                return;
            }

            _isScrollBarVisibilityReset = true;
            try
            {
                if (_view.ScrollInfo != null)
                {
                    // When ScrollInfo is null, the scroll bar is left alone and only the
                    // calculation runs.
                    _view.ScrollInfo.VScrollVisible = false;
                }
                base.Calc(g, bounds);
            }
            finally
            {
                // Cleared in finally so that a failed calculation does not leave later calls
                // skipping the reset.
                _isScrollBarVisibilityReset = false;
            }
        }
            

        #endregion

        #region · Private Members ·

        private readonly FxQuoteboardLayoutView _view;
        private bool _isScrollBarVisibilityReset;

        #endregion
    }
}
