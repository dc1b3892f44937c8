/*
 * Builds ScaleInfo request text for an expression and gets an observer for it from a per-instance
 * RecordsetObserverCache backed by the CDP request manager. The non-generic overload requests
 * every ScaleParameter column and maps rows with a shared static ScaleDataMapper. The generic
 * overload lets the caller choose both the columns and the mapper. Both overloads use a
 * LatestValueBuilder over the same mapper they pass to the cache.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClient.CdpManager;
using QUAREVIA.Framework.Service.CdpClient.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.PriceFormatting;

namespace QUAREVIA.Framework.Service.CdpClient.Scale
{
    internal sealed class ScaleProvider : IScaleProvider
    {
        private readonly ICdpRequestManager _cdpRequestManager;
        private readonly RecordsetObserverCache _cache = new RecordsetObserverCache();

        /// <summary>
        /// One static mapper, with its own PriceFormatter, is shared by every ScaleProvider
        /// instance.
        /// </summary>
        private static readonly IDataMapper<ScaleData> _scaleDataMapper = new ScaleDataMapper(new PriceFormatter());

        public ScaleProvider(ICdpRequestManager cdpRequestManager)
        {
            _cdpRequestManager = cdpRequestManager;
        }

        IObserver<ScaleData> IScaleProvider.Subscribe(string expression, DataUpdateMode dataUpdateMode)
        {
            // Null or empty expressions are rejected before any query text is built.
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(expression, "expression");
            IObserverValueBuilder<ScaleData> scaleObserverValueBuilder = new LatestValueBuilder<ScaleData>(_scaleDataMapper);

            string query = ScaleQuery.Build(expression, dataUpdateMode);
            return _cache.GetOrCreateItem(query, _cdpRequestManager, _scaleDataMapper, scaleObserverValueBuilder);
        }

        public IObserver<TData> Subscribe<TData>(string expression, string requestedColumns, DataUpdateMode dataUpdateMode, IDataMapper<TData> dataMapper)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(expression, "expression");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(requestedColumns, "requestedColumns");

            // dataMapper is not checked in this method; it goes to both the value builder and the
            // cache.
            IObserverValueBuilder<TData> observerValueBuilder = new LatestValueBuilder<TData>(dataMapper);

            string query = ScaleQuery.Build(expression, requestedColumns, dataUpdateMode);
            return _cache.GetOrCreateItem(query, _cdpRequestManager, dataMapper, observerValueBuilder);
        }
    }
}
