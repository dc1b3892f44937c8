/*
 * Hands out shared observers for instrument enablement notifications and contract root settings.
 * Each observer kind has its own ObserverKeyedCache keyed by the observer's Type. Every subscribe
 * call of a kind therefore asks for the same key and gets the cached instance, or one built by the
 * factory lambda when none is cached. The factories pass this class's release methods into the
 * observers. An observer's Release then calls back here, and the instance goes back to its cache
 * through ReleaseReference.
 */
using System;
using System.Collections.Generic;

using QUAREVIA.Framework.Core.Cache.ReferenceCache;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;

using OrdPosTrkAdapterContract = QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    internal sealed class InstrumentEnablementProvider : OrdPosTrkAdapterContract.IInstrumentEnablementProvider
    {
        #region Constructors

        public InstrumentEnablementProvider(IOptProviderAccessor accessor)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(accessor, nameof(accessor));
            // The key is not used by the factory; the captured accessor and release method are
            // passed to each newly created observer.
            _instrumentEnablementNotificationObserverCache =
                new ObserverKeyedCache<Type, InstrumentEnablementNotificationObserver>(key => InstrumentEnablementNotificationObserver.Create(
                    accessor,
                    releaseInstrumentEnablementNotificationObserver));
            // Same pattern as above, with the contract root settings observer and its own release
            // method.
            _contractRootSettingsObserverCache = new ObserverKeyedCache<Type, ContractRootSettingsObserver>(
                key => ContractRootSettingsObserver.Create(accessor, releaseContractRootSettingsnObserver));
        }

        #endregion Constructors

        #region Public Methods

        public QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<OrdPosTrkAdapterContract.InstrumentEnablementNotifications> SubscribeOnInstrumentEnablementNotifications()
        {
            // A fixed key means one shared observer per kind, not one per caller.
            Type key = typeof(InstrumentEnablementNotificationObserver);
            // Either returns the cached observer or runs the factory, whose Create subscribes the
            // new instance.
            InstrumentEnablementNotificationObserver observer = _instrumentEnablementNotificationObserverCache.GetOrCreateItem(key);
            Log.Debug("[InstrumentEnablementProvider.SubscribeOnInstrumentEnablementNotifications] " +
                      "Instance with HashCode:{0} returned for requested key: {1}.", observer.GetHashCode(), key.FullName);
            return observer;
        }

        public QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<IEnumerable<OrdPosTrkAdapterContract.ContractRootSettings>> SubscribeOnContractRootSettings()
        {
            Type key = typeof(ContractRootSettingsObserver);
            ContractRootSettingsObserver observer = _contractRootSettingsObserverCache.GetOrCreateItem(key);
            Log.Debug("[InstrumentEnablementProvider.SubscribeOnContractRootSettings] " +
                      "Instance with HashCode:{0} returned for requested key: {1}.", observer.GetHashCode(), key.FullName);
            return observer;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Given to each notification observer as its release callback, so releasing goes through
        /// the cache rather than detaching the observer directly.
        /// </summary>
        private void releaseInstrumentEnablementNotificationObserver(InstrumentEnablementNotificationObserver observer)
        {
            _instrumentEnablementNotificationObserverCache.ReleaseReference(observer);
            Log.Debug("[InstrumentEnablementProvider.releaseInstrumentEnablementNotificationObserver] " +
                      "Reference count of instance with HashCode:{0} decrecmented.", observer.GetHashCode());
        }

        /// <summary>
        /// Counterpart of the method above for contract root settings observers.
        /// </summary>
        private void releaseContractRootSettingsnObserver(ContractRootSettingsObserver observer)
        {
            _contractRootSettingsObserverCache.ReleaseReference(observer);
            Log.Debug("[InstrumentEnablementProvider.releaseContractRootSettingsnObserver] " +
                      "Reference count of instance with HashCode:{0} decrecmented.", observer.GetHashCode());
        }

        #endregion Private Methods

        #region Private Members

        /// <summary>
        /// Both caches are built in the constructor and never replaced.
        /// </summary>
        private readonly ObserverKeyedCache<Type, InstrumentEnablementNotificationObserver>
            _instrumentEnablementNotificationObserverCache;
        private readonly ObserverKeyedCache<Type, ContractRootSettingsObserver> _contractRootSettingsObserverCache;

        #endregion Private Members
    }
}
