/*
 * Adapts the symbol search client's data source to its host window. Exchange lists and desktop
 * alerts are passed to a host callback, colors come from system-wide preferences, and feature
 * flags come from the enablement manager. The window supplies the callback and both managers
 * through setters, and setting a manager also subscribes it. Preference updates are relayed to the
 * base class. Each query first verifies that its dependency is present, so a call made before the
 * matching setter, or after a reset or disposal, fails that check.
 */
namespace QUAREVIA.SymbolSearch.OBVONIA.ApplicationWrapper
{
    using System;

    using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.SymbolSearch.Client;
    using QUAREVIA.SymbolSearch.OBVONIA.ApplicationWrapperContract;

    internal class SymbolSearchOBVONIADataSource : SymbolSearchDataSource
    {
        /// <summary>
        /// Host callback for exchange lists and alerts; null until SetCallback and again after
        /// ResetCallback or disposal.
        /// </summary>
        private ISymbolSearchWindowAxCallback _target;
        /// <summary>
        /// Owned by this object: unsubscribed, disposed and cleared in
        /// resetSymbolSearchPreferencesManager.
        /// </summary>
        private SymbolSearchPreferencesManager _symbolSearchPreferencesManager;
        /// <summary>
        /// On disposal it is only unsubscribed; the reference is kept and the object is not
        /// disposed here.
        /// </summary>
        private SymbolSearchEnablementManager _symbolSearchEnablementManager;

        public void SetCallback(ISymbolSearchWindowAxCallback callback)
        {
            callback.VerifyArgumentNotNull("callback");

            // Replaces any earlier callback.
            this._target = callback;
        }

        public void ResetCallback()
        {
            this._target = null;
        }

        public void SetSymbolSearchPreferencesManager(SymbolSearchPreferencesManager symbolSearchPreferencesManager)
        {
            symbolSearchPreferencesManager.VerifyArgumentNotNull("symbolSearchPreferencesManager");

            // The field must be set before subscribeToPreferences, which reads it to attach the
            // handler and subscribe.
            this._symbolSearchPreferencesManager = symbolSearchPreferencesManager;
            this.subscribeToPreferences();
        }

        public void SetSymbolSearchEnablementManager(SymbolSearchEnablementManager symbolSearchEnablementManager)
        {
            symbolSearchEnablementManager.VerifyArgumentNotNull("symbolSearchEnablementManager");

            this._symbolSearchEnablementManager = symbolSearchEnablementManager;
            // Subscribe rejects a manager that is already subscribed, so each manager instance can
            // be passed in only once per subscription.
            this._symbolSearchEnablementManager.Subscribe();
        }

        public override int[] GetPrimaryServiceEnabledExchanges()
        {
            // Fails with this message when no callback is set, for example after the window's
            // ResetSymbolSearchViewCallback.
            this._target.VerifyNotNull("Symbol Search WindowAx callback target is null.");

            Log.Debug("[SymbolSearchOBVONIADataSource] GetPrimaryServiceEnabledExchanges");
            return this._target.GetPrimaryServiceEnabledExchanges();
        }

        public override int[] GetDelayedQuotesEnabledExchanges()
        {
            this._target.VerifyNotNull("Symbol Search WindowAx callback target is null.");

            Log.Debug("[SymbolSearchOBVONIADataSource] GetDelayedQuotesEnabledExchanges");
            return this._target.GetDelayedQuotesEnabledExchanges();
        }

        public override int[] GetEndOfDayDataEnabledExchanges()
        {
            this._target.VerifyNotNull("Symbol Search WindowAx callback target is null.");

            Log.Debug("[SymbolSearchOBVONIADataSource] GetEndOfDayDataEnabledExchanges");
            return this._target.GetEndOfDayDataEnabledExchanges();
        }

        public override SymbolColors GetSymbolSearchColors()
        {
            this._symbolSearchPreferencesManager.VerifyNotNull("Symbol Search preference manager is null.");

            Log.Debug("[SymbolSearchOBVONIADataSource] GetSymbolSearchColors");
            // Six system-wide values in text and background pairs for not-found, delayed-quote and
            // end-of-day symbols; the argument order must match the SymbolColors constructor.
            return new SymbolColors(
                this._symbolSearchPreferencesManager.SystemWidePreferences.ContractNotFoundTextColor,
                this._symbolSearchPreferencesManager.SystemWidePreferences.ContractNotFoundBkColor,
                this._symbolSearchPreferencesManager.SystemWidePreferences.DelayedQuoteTextColor,
                this._symbolSearchPreferencesManager.SystemWidePreferences.DelayedQuoteBkColor,
                this._symbolSearchPreferencesManager.SystemWidePreferences.EodTextColor,
                this._symbolSearchPreferencesManager.SystemWidePreferences.EodBkColor);
        }

        public override bool IsChartEnabled()
        {
            this._symbolSearchEnablementManager.VerifyNotNull("Symbol Search enablement manager is null.");

            Log.Debug("[SymbolSearchOBVONIADataSource] IsChartEnabled");
            return this._symbolSearchEnablementManager.ChartEnabled;
        }

        public override bool IsDisplayCSpecButtonEnabled()
        {
            this._symbolSearchEnablementManager.VerifyNotNull("Symbol Search enablement manager is null.");

            Log.Debug("[SymbolSearchOBVONIADataSource] IsDisplayCSpecButtonEnabled");
            return this._symbolSearchEnablementManager.DisplayCSpecButtonEnabled;
        }

        public override bool IsTimeAndSalesEnabled()
        {
            this._symbolSearchEnablementManager.VerifyNotNull("Symbol Search enablement manager is null.");

            Log.Debug("[SymbolSearchOBVONIADataSource] IsTimeAndSalesEnabled");
            // The enablement manager treats time and sales as enabled when either the tabular or
            // the equity feed is on.
            return this._symbolSearchEnablementManager.TimeAndSalesEnabled;
        }

        public override bool IsSpreadMatrixEnabled()
        {
            this._symbolSearchEnablementManager.VerifyNotNull("Symbol Search enablement manager is null.");

            Log.Debug("[SymbolSearchOBVONIADataSource] IsSpreadMatrixEnabled");
            return this._symbolSearchEnablementManager.SpreadMatrixEnabled;
        }

        public override bool IsShowOnlyEnabledMode()
        {
            this._symbolSearchEnablementManager.VerifyNotNull("Symbol Search enablement manager is null.");

            Log.Debug("[SymbolSearchOBVONIADataSource] IsShowOnlyEnabledMode");
            return this._symbolSearchEnablementManager.ShowOnlyEnabled;
        }

        public void ShowNotEnabledForExchangeDesktopAlert(string exchangeName)
        {
            this._target.VerifyNotNull("Symbol Search WindowAx callback target is null.");

            Log.Debug("[SymbolSearchOBVONIADataSource] ShowNotEnabledForExchangeDesktopAlert");
            // The alert itself is shown by the host; this class only forwards the exchange name.
            this._target.ShowNotEnabledForExchangeDesktopAlert(exchangeName);
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // The callback is cleared first, then the preferences manager is unsubscribed,
                    // disposed and dropped.
                    this.ResetCallback();
                    this.resetSymbolSearchPreferencesManager();

                    // Null when the window is disposed before Initialize or Deserialize created
                    // the managers.
                    if (this._symbolSearchEnablementManager != null)
                    {
                        this._symbolSearchEnablementManager.Unsubscribe();
                    }
                }
            }
            finally
            {
                // Base disposal still runs if any of the cleanup above throws.
                base.Dispose(disposing);
            }
        }

        private void subscribeToPreferences()
        {
            // The handler is attached before the manager subscribes, so an update raised while
            // subscribing already reaches the base class.
            this._symbolSearchPreferencesManager.SystemWidePreferences.Updated += this.onSystemWidePreferencesUpdated;
            this._symbolSearchPreferencesManager.Subscribe();
        }

        private void unsubscribeFromPreferences()
        {
            // Reverses subscribeToPreferences: stops the subscription first, then detaches the
            // handler.
            this._symbolSearchPreferencesManager.Unsubscribe();
            this._symbolSearchPreferencesManager.SystemWidePreferences.Updated -= this.onSystemWidePreferencesUpdated;
        }

        private void resetSymbolSearchPreferencesManager()
        {
            // Null when no manager was ever set, so disposal before initialization skips this
            // step.
            if (this._symbolSearchPreferencesManager != null)
            {
                this.unsubscribeFromPreferences();

                this._symbolSearchPreferencesManager.Dispose();
                this._symbolSearchPreferencesManager = null;
            }
        }

        private void onSystemWidePreferencesUpdated(object sender, EventArgs e)
        {
            // Sender and event args are dropped; only the notification reaches the base data
            // source.
            base.OnSystemWidePreferencesUpdated();
        }
    }
}
