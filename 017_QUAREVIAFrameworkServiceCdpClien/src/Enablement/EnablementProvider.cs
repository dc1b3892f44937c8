/*
 * Opens enablement subscriptions whose observers carry a single latest value rather than a series.
 * The four overloads take enablement ids as strings or as EnablementId group/bit pairs, each
 * combined with either a DataUpdateMode or a fixed update period. Each overload validates its
 * arguments, creates a LatestValueBuilder over the caller's mapper, builds the request text
 * through EnablementQuery and asks a per-instance observer cache for the observer. They are
 * explicit interface implementations, so callers can reach them only through an
 * IEnablementProvider reference.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClient.CdpManager;
using QUAREVIA.Framework.Service.CdpClient.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Enablement;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Service.CdpClient.Enablement
{
    internal sealed class EnablementProvider : IEnablementProvider
    {
        private readonly ICdpRequestManager _cdpRequestManager;
        /// <summary>
        /// The cache belongs to this provider, and all four overloads send their queries to it
        /// along with the shared request manager.
        /// </summary>
        private readonly RecordsetObserverCache _cache = new RecordsetObserverCache();

        /// <summary>
        /// Initialize new instance of <see cref="EnablementProvider"/>.
        /// </summary>
        /// <param name="cdpRequestManager">The CDP request manager.</param>
        public EnablementProvider(ICdpRequestManager cdpRequestManager)
        {
            this._cdpRequestManager = cdpRequestManager;
        }

        IObserver<TData> IEnablementProvider.Subscribe<TData>(IList<string> enablementIds, DataUpdateMode dataUpdateMode, IDataMapper<TData> dataMapper)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(enablementIds, "enablementIds");
            QUAREVIAUtils.VerifyArgumentNotNull(dataMapper, "dataMapper");
            // Both null and empty id lists are rejected before any query text is built.
            QUAREVIAUtils.VerifyArgument(enablementIds.Count > 0, "The collection of QUAREVIA IC enablement ids is empty");

            // A LatestValueBuilder is used instead of a series builder, which is why the cache's
            // result type is TData itself.
            IObserverValueBuilder<TData> dataProcessor = new LatestValueBuilder<TData>(dataMapper);

            // String ids are joined with ", ". For example, ids A and B give "Request Enablement
            // A, B", then the notification clause for the given mode and an empty third slot.
            var query = EnablementQuery.Build(enablementIds, dataUpdateMode);
            return _cache.GetOrCreateItem<TData, TData>(query, _cdpRequestManager, dataMapper, dataProcessor);
        }

        IObserver<TData> IEnablementProvider.Subscribe<TData>(IList<string> enablementIds, uint updatePeriod, IDataMapper<TData> dataMapper)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(enablementIds, "enablementIds");
            QUAREVIAUtils.VerifyArgumentNotNull(dataMapper, "dataMapper");
            QUAREVIAUtils.VerifyArgument(enablementIds.Count > 0, "The collection of QUAREVIA IC enablement ids is empty");

            IObserverValueBuilder<TData> dataProcessor = new LatestValueBuilder<TData>(dataMapper);

            // The period overload forces OnInterval notification and writes the period in
            // milliseconds into the third slot, so a period of 500 ends the text with "500".
            var query = EnablementQuery.Build(enablementIds, updatePeriod);
            return _cache.GetOrCreateItem<TData, TData>(query, _cdpRequestManager, dataMapper, dataProcessor);
        }

        IObserver<TData> IEnablementProvider.Subscribe<TData>(IList<EnablementId> enablementIds, DataUpdateMode dataUpdateMode, IDataMapper<TData> dataMapper)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(enablementIds, "enablementIds");
            QUAREVIAUtils.VerifyArgumentNotNull(dataMapper, "dataMapper");
            QUAREVIAUtils.VerifyArgument(enablementIds.Count > 0, "The collection of QUAREVIA IC enablement ids is empty");

            IObserverValueBuilder<TData> dataProcessor = new LatestValueBuilder<TData>(dataMapper);

            // Each EnablementId is first rendered as "group G bit B" and the results are joined
            // with ", ", so group 3 bit 7 gives "group 3 bit 7".
            var query = EnablementQuery.Build(enablementIds, dataUpdateMode);
            return _cache.GetOrCreateItem<TData, TData>(query, _cdpRequestManager, dataMapper, dataProcessor);
        }

        IObserver<TData> IEnablementProvider.Subscribe<TData>(IList<EnablementId> enablementIds, uint updatePeriod, IDataMapper<TData> dataMapper)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(enablementIds, "enablementIds");
            QUAREVIAUtils.VerifyArgumentNotNull(dataMapper, "dataMapper");
            QUAREVIAUtils.VerifyArgument(enablementIds.Count > 0, "The collection of QUAREVIA IC enablement ids is empty");

            IObserverValueBuilder<TData> dataProcessor = new LatestValueBuilder<TData>(dataMapper);

            // Works like the string-and-period overload once each id has gone through the
            // group/bit conversion.
            var query = EnablementQuery.Build(enablementIds, updatePeriod);
            return _cache.GetOrCreateItem<TData, TData>(query, _cdpRequestManager, dataMapper, dataProcessor);
        }
    }
}
