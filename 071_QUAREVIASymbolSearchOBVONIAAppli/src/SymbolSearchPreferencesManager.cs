/*
 * Wraps a SystemWidePreferencesConsumer built over the given preference manager. The constructor
 * loads the values at once, Subscribe starts live updates, and Unsubscribe or Dispose stops them.
 * A flag makes a second Subscribe fail its check, and makes Unsubscribe do nothing when not
 * subscribed.
 */
namespace QUAREVIA.SymbolSearch.OBVONIA.ApplicationWrapper
{
    using System;

    using QUAREVIA.Framework.Core.PreferencesContract;
    using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
    using QUAREVIA.Framework.Core.Utility;

    internal class SymbolSearchPreferencesManager : IDisposable
    {
        private bool _isSubscribed;

        private bool _disposed;

        public SymbolSearchPreferencesManager(IPreferenceManager preferenceManager)
        {
            this.SystemWidePreferences = new SystemWidePreferencesConsumer(preferenceManager);
            // Values are loaded here, so they can be read before Subscribe is called.
            this.SystemWidePreferences.Load();
        }

        public SystemWidePreferencesConsumer SystemWidePreferences { get; private set; }

        public void Dispose()
        {
            this.Dispose(true);
            // Nothing is left for a finalizer to do once the object has been disposed.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    this.Unsubscribe();
                }

                this._disposed = true;
            }
        }

        public void Subscribe()
        {
            // A repeated Subscribe fails this check instead of subscribing the consumer twice.
            QUAREVIAUtils.Verify(!this._isSubscribed, "Cannot subscribe until unsubscribed.");

            this.SystemWidePreferences.Subscribe(string.Empty);

            this._isSubscribed = true;
        }

        public void Unsubscribe()
        {
            // Lets Dispose call this without checking state, and makes repeated calls do nothing.
            if (!this._isSubscribed)
            {
                return;
            }

            this.SystemWidePreferences.Unsubscribe();

            this._isSubscribed = false;
        }
    }
}
