/*
 * Tracks six boolean enablement feeds from an enablement service and exposes their current values
 * as properties. Subscribe wraps each feed in an ObserverReader, Unsubscribe disposes and clears
 * the readers, and disposing the component unsubscribes. The properties read the readers directly,
 * so they can only be used between Subscribe and Unsubscribe, when the readers are not null.
 * Subscribe may not be called again until Unsubscribe has run.
 */
namespace QUAREVIA.SymbolSearch.OBVONIA.ApplicationWrapper
{
    using System.ComponentModel;

    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.Data.Observers;
    using QUAREVIA.Framework.Service.EnablementsContract;

    internal class SymbolSearchEnablementManager : Component
    {
        private readonly IEnablementManager _enablementManager;

        /// <summary>
        /// Blocks a second Subscribe and lets Unsubscribe do nothing when no readers are open.
        /// </summary>
        private bool _isSubscribed;

        /// <summary>
        /// Makes Dispose do its cleanup only once, even if it is called repeatedly.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Each reader wraps the observable returned by the matching Subscribe call on the
        /// enablement manager; all six are null outside a subscription.
        /// </summary>
        private ObserverReader<bool> _chartEnablementObserverReader;

        private ObserverReader<bool> _displayCSpecButtonEnablementObserverReader;

        private ObserverReader<bool> _tabularTimeAndSalesEnablementObserverReader;

        private ObserverReader<bool> _equityTimeAndSalesEnablementObserverReader;

        private ObserverReader<bool> _spreadMatrixEnablementObserverReader;

        private ObserverReader<bool> _showOnlyEnabledEnablementObserverReader;

        public SymbolSearchEnablementManager(IEnablementManager enablementManager)
        {
            // A null manager is rejected here rather than surfacing later in Subscribe.
            this._enablementManager = enablementManager.EnsureArgumentNotNull("enablementManager");
        }

        protected override void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                try
                {
                    // Unsubscribing happens only on explicit disposal, not on the finalizer path.
                    if (disposing)
                    {
                        this.Unsubscribe();
                    }
                }
                finally
                {
                    // The base Component is disposed even if unsubscribing throws.
                    base.Dispose(disposing);
                }

                this._disposed = true;
            }
        }

        public bool ChartEnabled
        {
            get { return this._chartEnablementObserverReader.Value; }
        }

        public bool DisplayCSpecButtonEnabled
        {
            get { return this._displayCSpecButtonEnablementObserverReader.Value; }
        }

        public bool TimeAndSalesEnabled
        {
            get
            {
                // Time and sales counts as enabled when either feed is true; for example, tabular
                // false and equity true gives true.
                return this._tabularTimeAndSalesEnablementObserverReader.Value
                    || this._equityTimeAndSalesEnablementObserverReader.Value;
            }
        }

        public bool SpreadMatrixEnabled
        {
            get { return this._spreadMatrixEnablementObserverReader.Value; }
        }

        public bool ShowOnlyEnabled
        {
            get { return this._showOnlyEnabledEnablementObserverReader.Value; }
        }

        public void Subscribe()
        {
            // Without this check, a second Subscribe would overwrite the six live readers without
            // disposing them.
            QUAREVIAUtils.Verify(!this._isSubscribed, "Cannot subscribe until unsubscribed.");

            this._chartEnablementObserverReader
                = new ObserverReader<bool>(this._enablementManager.SubscribeForChartEnablement());
            this._displayCSpecButtonEnablementObserverReader
                = new ObserverReader<bool>(this._enablementManager.SubscribeForDisplayCSpecButtonEnablement());
            this._tabularTimeAndSalesEnablementObserverReader
                = new ObserverReader<bool>(this._enablementManager.SubscribeForTabularTimeAndSalesEnablement());
            this._equityTimeAndSalesEnablementObserverReader
                = new ObserverReader<bool>(this._enablementManager.SubscribeForEquityTimeAndSalesEnablement());
            this._spreadMatrixEnablementObserverReader
                = new ObserverReader<bool>(this._enablementManager.SubscribeForSpreadMatrixEnablement());
            this._showOnlyEnabledEnablementObserverReader
                = new ObserverReader<bool>(this._enablementManager.SubscribeForShowOnlyEnabledEnablement());

            // Marks the readers as live so Unsubscribe will dispose them.
            this._isSubscribed = true;
        }

        public void Unsubscribe()
        {
            // Does nothing when not subscribed, so a second call, or a call before Subscribe, has
            // no effect; Dispose depends on this.
            if (this._isSubscribed)
            {
                this._chartEnablementObserverReader.Dispose();
                // Each reader is cleared after disposal, so a later property read fails instead of
                // returning a stale value.
                this._chartEnablementObserverReader = null;

                this._displayCSpecButtonEnablementObserverReader.Dispose();
                this._displayCSpecButtonEnablementObserverReader = null;

                this._tabularTimeAndSalesEnablementObserverReader.Dispose();
                this._tabularTimeAndSalesEnablementObserverReader = null;

                this._equityTimeAndSalesEnablementObserverReader.Dispose();
                this._equityTimeAndSalesEnablementObserverReader = null;

                this._spreadMatrixEnablementObserverReader.Dispose();
                this._spreadMatrixEnablementObserverReader = null;

                this._showOnlyEnabledEnablementObserverReader.Dispose();
                this._showOnlyEnabledEnablementObserverReader = null;

                // Allows a fresh Subscribe afterwards.
                this._isSubscribed = false;
            }
        }
    }
}
