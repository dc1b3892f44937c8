using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Interop.Components.TradingContextManager;
using QUAREVIA.Framework.Interop.ComponentsContract;
using QUAREVIA.Framework.Interop.ComponentsContract.TradingContextManager;
using QUAREVIA.Framework.Service.TradingContextManagerContract;
using QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapperContract;

namespace QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapper {
    /// <summary>
    /// Implementation of the tabbed FX Quoteboard.
    /// </summary>
    internal sealed class TabbedFxQuoteboardAx : TabbedWindowAx<FxQuoteboardAx, IFxQuoteboardAx>, IFxQuoteboardAx, ITradingWindowAx {
        /// <summary>
        /// Sets the callback.
        /// </summary>
        /// <param name="fxQuoteboardAxCallback">The FX quote board AX callback.</param>
        public void SetCallback(IFxQuoteboardAxCallback fxQuoteboardAxCallback) {
            // The field keeps the original reference, and each tab gets its own RCW clone, so
            // releasing one tab's reference leaves the shared callback alive.
            _fxQuoteboardAxCallback = fxQuoteboardAxCallback;

            // Only tabs that exist now are updated here. Tabs added later get their clone in
            // SetTabViewCallback.
            foreach (var tabView in TabViews) {
                tabView.SetCallback(RcwProxy.CloneRcw(_fxQuoteboardAxCallback));
            }
        }

        /// <summary>
        /// Resets the callback.
        /// </summary>
        public void ResetCallback() {
            // Release returns the remaining RCW reference count. A nonzero count is only logged
            // and never stops the reset.
            var remainingCount = RcwProxy.Release(_fxQuoteboardAxCallback);
            if (remainingCount != 0) {
                Log.Warn("[TabbedFxQuoteboardAx.ResetCallback] _fxQuoteboardAxCallback rcw was not released, the new value of the reference count of the RCW {0}.", remainingCount);
            }

            // After this, SetTabViewCallback would clone a null callback for any tab added before
            // SetCallback is called again.
            _fxQuoteboardAxCallback = null;

            foreach (var tabView in TabViews) {
                tabView.ResetCallback();
            }
        }

        /// <summary>
        /// The symbol goes only to the selected tab. Other tabs are left unchanged.
        /// </summary>
        void IFxQuoteboardAx.AddSymbol(string symbol) {
            SelectedTabView.AddSymbol(symbol);
        }

        /// <summary>
        /// Sets the trading context manager.
        /// </summary>
        /// <param name="tradingContextManagerAx">The trading context manager ax.</param>
        public void SetTradingContextManager(ITradingContextManagerAx tradingContextManagerAx) {
            // The controller is built from this argument, so a null value is rejected before any
            // tab can be registered.
            QUAREVIAUtils.VerifyArgumentNotNull(tradingContextManagerAx, "tradingContextManagerAx");

            // This must run before any tab is added, selected or initialized, because the
            // overrides below dereference the controller without a null check.
            _tabbedTradingContextManagerController = new TabbedTradingContextManagerController<FxQuoteboardAx>(tradingContextManagerAx as ITradingContextManager);
        }

        /// <summary>
        /// Sets the tab view callback.
        /// </summary>
        /// <param name="tabView">The tab view.</param>
        protected override void SetTabViewCallback(IFxQuoteboardAx tabView) {
            // The base class runs first, and then this tab gets its own clone of the callback and
            // is registered with the trading-context controller.
            base.SetTabViewCallback(tabView);

            tabView.SetCallback(RcwProxy.CloneRcw(_fxQuoteboardAxCallback));
            _tabbedTradingContextManagerController.AddTab((FxQuoteboardAx)tabView);
        }

        /// <summary>
        /// Resets the tab view callback.
        /// </summary>
        /// <param name="tabView">The tab view.</param>
        protected override void ResetTabViewCallback(IFxQuoteboardAx tabView) {
            // This runs in the reverse order of SetTabViewCallback: the tab is removed from the
            // controller and its callback reset before the base cleanup runs.
            _tabbedTradingContextManagerController.RemoveTab((FxQuoteboardAx)tabView);
            tabView.ResetCallback();

            base.ResetTabViewCallback(tabView);
        }

        #region Protected methods

        /// <summary>
        /// Completes the initialization.
        /// </summary>
        protected override void CompleteInitialization() {
            base.CompleteInitialization();

            // The controller is initialized with the tab that is selected once base initialization
            // has completed.
            _tabbedTradingContextManagerController.Initialize(SelectedTabView, false);
        }

        /// <summary>
        /// Called when [selected tab view changed].
        /// </summary>
        /// <param name="deselectedTabView">The deselected tab view.</param>
        /// <param name="selectedTabView">The selected tab view.</param>
        protected override void OnSelectedTabViewChanged(FxQuoteboardAx deselectedTabView, FxQuoteboardAx selectedTabView) {
            base.OnSelectedTabViewChanged(deselectedTabView, selectedTabView);
            // A change with no previous tab or no new tab is skipped, so the controller follows
            // only switches between two existing tabs.
            if (deselectedTabView == null || selectedTabView == null) {
                return;
            }

            _tabbedTradingContextManagerController.UpdateActiveTab(selectedTabView);
        }

        #endregion
        
        #region Private fields

        private IFxQuoteboardAxCallback _fxQuoteboardAxCallback;

        private TabbedTradingContextManagerController<FxQuoteboardAx> _tabbedTradingContextManagerController;

        #endregion
    }
}
