/*
 * Hands out a shared gateway connection observer and forwards logon to an ORILib gateway
 * connection provider obtained from an IOptProviderAccessor. Instances come only from Create. The
 * constructor builds a keyed observer cache whose factory gives each new observer the accessor,
 * the ORILib provider and releaseObserver as its release callback. Subscribe always asks the cache
 * for the same Type key, so subscribers share one observer instance, and releaseObserver hands
 * references back to the cache.
 */
using System;
using QUAREVIA.Framework.Core.Cache.ReferenceCache;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    public sealed class GatewayConnectionProvider : IGatewayConnectionProvider
    {
        public QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<ConnectionState> Subscribe()
        {
            // The key is fixed, so the cache only ever holds entries under this one key.
            var type = typeof(GatewayConnectionObserver);
            var observer = _observerCache.GetOrCreateItem(type);

            Log.Debug("[GatewayConnectionProvider.Subscribe] Instance with HashCode:{0} returned for requested key: {1}.", observer.GetHashCode(), type.FullName);
            return observer;
        }

        public void Logon()
        {
            try
            {
                _gatewayConnectionProvider.Logon();
            }
            catch (Exception exception)
            {
                // Any exception from the ORILib logon is wrapped by OrdPosTrkUtil.CreateException
                // and rethrown.
                throw OrdPosTrkUtil.CreateException(exception, "[GatewayConnectionProvider.Logon] Error happened during Logon.");
            }
        }

        public static GatewayConnectionProvider Create(IOptProviderAccessor accessor)
        {
            try
            {
                // A null accessor and a GetProvider failure both reach the catch below and surface
                // as the wrapped exception.
                accessor.VerifyNotNull("accessor");
                var gatewayConnectionProvider = accessor.GetProvider<ORILib.IGatewayConnectionProvider>();

                return new GatewayConnectionProvider(accessor, gatewayConnectionProvider);
            }
            catch (Exception exception)
            {
                throw OrdPosTrkUtil.CreateException(exception, "[GatewayConnectionProvider] Error happened during provider creation and initialization.");
            }
        }

        #region Private Methods

        private GatewayConnectionProvider(IOptProviderAccessor accessor, ORILib.IGatewayConnectionProvider gatewayConnectionProvider)
        {
            _accessor = accessor.EnsureArgumentNotNull("accessor");
            _gatewayConnectionProvider = gatewayConnectionProvider.EnsureArgumentNotNull("gatewayConnectionProvider");
            // The factory runs only when the cache creates an item, so it reads _accessor and
            // _gatewayConnectionProvider after the lines above have assigned them.
            _observerCache = new ObserverKeyedCache<Type, GatewayConnectionObserver>(key => GatewayConnectionObserver.Create(_accessor, _gatewayConnectionProvider, releaseObserver));
        }

        private void releaseObserver(GatewayConnectionObserver observer)
        {
            _observerCache.ReleaseReference(observer);
            Log.Debug("[GatewayConnectionProvider.releaseObserver] Reference count of instance with HashCode:{0} decrecmented.", observer.GetHashCode());
        }

        #endregion

        #region Private Data Members
        private readonly IOptProviderAccessor _accessor;
        private readonly ObserverKeyedCache<Type, GatewayConnectionObserver> _observerCache;
        private readonly ORILib.IGatewayConnectionProvider _gatewayConnectionProvider;
        #endregion
    }
}
