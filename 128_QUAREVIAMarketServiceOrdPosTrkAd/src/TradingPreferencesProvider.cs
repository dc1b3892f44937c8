/*
 * Exposes trading preferences from a manager obtained through an option provider accessor, and
 * relays change notifications from a notification provider as a .NET event. Create resolves both
 * providers, builds the instance, then has Initialize subscribe it as a notification consumer; if
 * that fails, the instance is disposed and the error surfaces wrapped in OrdPosTrkException.
 * Global preferences are built once and cached, while contract/account preferences are built fresh
 * on each request. Dispose unsubscribes by setting the provider to null.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using ORILib;
using System;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    /// <summary>
    /// Provides access to global and contract account trading preferences. Also allows subscription for TP changes event.
    /// </summary>
    internal sealed class TradingPreferencesProvider : ITPNotificationConsumer, ITradingPreferencesProvider, IDisposable
    {
        /// <summary>
        /// Event fires when TP notification received from ORI.
        /// </summary>
        public event EventHandler<EventArgs> TradingPreferencesChanged;

        /// <summary>
        /// Returns global trading preferences.
        /// </summary>
        public IGlobalTradingPreferences GlobalTradingPreferences
        {
            get
            {
                // A failed construction leaves the field null, so the next read tries again
                // instead of returning a broken object.
                if (_globalTradingPreferences == null)
                {
                    try
                    {
                        _globalTradingPreferences = new GlobalTradingPreferences(_manager);
                    }
                    catch (Exception)
                    {
                        throw new OrdPosTrkException("[TradingPreferencesProvider] GlobalTradingPreferences could not be created.");
                    }
                }
                return _globalTradingPreferences;
            }
        }

        /// <summary>
        /// Returns contract and account specific trading preferences.
        /// </summary>
        public IContractAccountTradingPreferences GetContractAccountTradingPreferences(string contract, AccountId accountId)
        {
            // Nothing is cached here: every call creates a new preferences object for the given
            // contract and account.
            return new ContractAccountTradingPreferences(contract, accountId, _manager);
        }

        /// <summary>
        /// Trading preferences change notification.
        /// </summary>
        /// <param name="flag">TP change flag.</param>
        public void OnTPChanged(uint flag)
        {
            // Any nonzero flag counts as a change; the individual bits are not inspected, and
            // handlers always receive EventArgs.Empty.
            if (flag != 0u)
            {
                EventsHelper.InvokeEventHandler(this.TradingPreferencesChanged, this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Unsubscribes from trading preferences change notifications.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Passing null removes any existing subscription and subscribes nothing new;
                // errors are logged so Dispose never throws.
                SetNotificationProvider(null);
            }
            catch (Exception error)
            {
                Log.Error(error, "[TradingPreferencesProvider] Dispose failed.");
            }
        }

        #region private methods

        private TradingPreferencesProvider(IOptProviderAccessor accessor, ITradingPreferencesManager manager)
        {
            // The constructor is private, so instances come only from Create, which also sets up
            // the subscription.
            _accessor = QUAREVIAUtils.EnsureArgumentNotNull(accessor, nameof(accessor));
            _manager = QUAREVIAUtils.EnsureArgumentNotNull(manager, nameof(manager));
        }

        private void SetNotificationProvider(ITPNotificationProvider notificationProvider)
        {
            try
            {
                // Unsubscribing first keeps this consumer from being registered twice when the
                // provider is replaced.
                if (_notificationProvider != null)
                {
                    _accessor.Unsubscribe<ITPNotificationConsumer>(this);
                }

                _notificationProvider = notificationProvider;

                if (_notificationProvider != null)
                {
                    _accessor.Subscribe<ITPNotificationProvider, ITPNotificationConsumer>(_notificationProvider, this);
                }
            }
            catch (Exception)
            {
                // Clearing the field on failure means a later call sees no subscription. For
                // example, if Subscribe throws during Initialize, the follow-up Dispose skips
                // Unsubscribe.
                _notificationProvider = null;
                throw;
            }
        }

        #endregion

        #region static methods

        /// <summary>
        /// Creates new ITradingPreferencesProvider instance.
        /// </summary>
        public static TradingPreferencesProvider Create(IOptProviderAccessor accessor)
        {
            try
            {
                // A null manager is rejected by the constructor's argument check, and that
                // exception is wrapped below with the cause attached.
                var manager = accessor.GetProvider<ITradingPreferencesManager>();
                var notificationProvider = accessor.GetProvider<ITPNotificationProvider>();
                // A null notification provider is accepted; the instance then works without
                // raising change events.
                return Initialize(new TradingPreferencesProvider(accessor, manager), notificationProvider);
            }
            catch (Exception error)
            {
                Log.Error(error, "[TradingPreferencesProvider] Failed to create an instance of trading preferences provider.");
                throw new OrdPosTrkException("[TradingPreferencesProvider] Error happened during a trading preferences provider instance creating.", error);
            }
        }

        private static TradingPreferencesProvider Initialize(TradingPreferencesProvider instance, ITPNotificationProvider notificationProvider)
        {
            try
            {
                instance.SetNotificationProvider(notificationProvider);
                return instance;
            }
            catch (Exception)
            {
                // Dispose runs here only to release any partial subscription before the original
                // exception is rethrown to Create.
                instance.Dispose();
                throw;
            }
        }

        #endregion

        private readonly IOptProviderAccessor _accessor;
        private readonly ITradingPreferencesManager _manager;
        /// <summary>
        /// This field is non-null only while this object is subscribed to that provider.
        /// </summary>
        private ITPNotificationProvider _notificationProvider;
        private IGlobalTradingPreferences _globalTradingPreferences;
    }
}
