using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClient.CdpManager;
using QUAREVIA.Framework.Service.CdpClient.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Tick;
using System;

namespace QUAREVIA.Framework.Service.CdpClient.Tick
{
    /// <summary>
    /// Defines wrapper for Tick data.
    /// </summary>
    internal sealed class TickProvider : ITickProvider
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public TickProvider(ICdpRequestManager cdpRequestManager)
        {
            // Stored without a null check here; a null manager only surfaces once a subscription
            // uses it.
            _cdpRequestManager = cdpRequestManager;
        }

        /// <summary>
        /// Starts ticks subscriptions for legacy symbol.
        /// </summary>
        /// <typeparam name="TData">Type of Tick data.</typeparam>
        /// <param name="legacySymbol">Legacy symbol name.</param>
        /// <param name="attributes">Requested tick attributes.</param>
        /// <param name="dataMapper">Tick data mapper.</param>
        /// <returns>Ticks observer.</returns>
        public QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<TData> Subscribe<TData>(string legacySymbol, TickAttributes attributes, IDataMapper<TData> dataMapper)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(legacySymbol, nameof(legacySymbol));
            QUAREVIAUtils.VerifyArgumentNotNull(attributes, nameof(attributes));
            QUAREVIAUtils.VerifyArgumentNotNull(dataMapper, nameof(dataMapper));

            // Each observer keeps only the most recently mapped row as its value, not a series of
            // rows.
            IObserverValueBuilder<TData> valueBuilder = new LatestValueBuilder<TData>(dataMapper);
            string request = TickQuery.Build(legacySymbol, attributes);

            // The built request text is the cache key, so the same symbol with the same attributes
            // yields the cached observer rather than a second one.
            return _cache.GetOrCreateItem(request, _cdpRequestManager, dataMapper, valueBuilder);
        }

        /// <summary>
        /// One cache per provider instance; separate TickProvider instances never share observers.
        /// </summary>
        private readonly RecordsetObserverCache _cache = new RecordsetObserverCache();
        private readonly ICdpRequestManager _cdpRequestManager;
    }
}
