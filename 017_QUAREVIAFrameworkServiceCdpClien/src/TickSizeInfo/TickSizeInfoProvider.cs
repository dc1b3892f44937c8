using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClient.CdpManager;
using QUAREVIA.Framework.Service.CdpClient.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo;

namespace QUAREVIA.Framework.Service.CdpClient.TickSizeInfo
{
    /// <summary>
    /// Provides tick size information subscription functionality.
    /// </summary>
    internal sealed class TickSizeInfoProvider : ITickSizeInfoProvider
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="cdpRequestManager">Reference to Cdp request manager object.</param>
        /// <exception cref="CdpArgumentNullException">When cdpRequestManager is null.</exception>
        public TickSizeInfoProvider(ICdpRequestManager cdpRequestManager)
        {
            // Checked at construction so every later Subscribe can rely on a non-null manager.
            _cdpRequestManager = QUAREVIAUtils.EnsureArgumentNotNull(cdpRequestManager, nameof(cdpRequestManager));
        }

        /// <summary>
        /// Subscribes for all available tick size information for specified legacy symbol (symbol used in CDP protocol).
        /// </summary>
        /// <param name="legacySymbol">Legacy symbol name.</param>
        /// <returns>Tick size data.</returns>
        /// <exception cref="QuareviaArgumentException">If symbol argument is null or empty string.</exception>
        /// <exception cref="CdpRequestTimeoutException">Thrown as <see cref="AsyncException"/> via events
        /// when timeout is elapsed while waiting for Cdp request confirmation.</exception>
        /// <exception cref="CdpRequestErrorException">Thrown as <see cref="AsyncException"/> via events when
        /// the request was not executed because there were filtering or parsing errors.</exception>
        /// <exception cref="CdpErrorResponseException">Thrown as <see cref="AsyncException"/> via events when
        /// recordset Error property is not null.</exception>
        public IObserver<ISeries<TickSizeData>> Subscribe(string legacySymbol)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(legacySymbol, nameof(legacySymbol));

            // The all-columns request always maps rows with the shared TickSizeDataMapper.
            string request = TickSizeInfoQuery.Build(legacySymbol);
            // A series builder collects every returned row, unlike the tick and label providers,
            // which keep only the latest row.
            IObserverValueBuilder<ISeries<TickSizeData>> valueBuilder = new SeriesValueBuilder<TickSizeData>(_tickSizeDataMapper);
            // Keyed by request text, so repeated subscriptions for the same symbol share one
            // observer.
            return _cache.GetOrCreateItem(request, _cdpRequestManager, _tickSizeDataMapper, valueBuilder);
        }

        /// <summary>
        /// Subscribes for specified tick size information for specified legacy symbol (symbol used in CDP protocol).
        /// </summary>
        /// <typeparam name="TData">Type of tick size info data.</typeparam>
        /// <param name="legacySymbol">Legacy symbol name.</param>
        /// <param name="dataMapper">Tick size data mapper.</param>
        /// <param name="tickInfo">Requested tick info columns.</param>
        /// <exception cref="QuareviaArgumentException">If symbol argument is null or empty string.</exception>
        /// <exception cref="CdpRequestTimeoutException">Thrown as <see cref="AsyncException"/> via events
        /// when timeout is elapsed while waiting for Cdp request confirmation.</exception>
        /// <exception cref="CdpRequestErrorException">Thrown as <see cref="AsyncException"/> via events when
        /// the request was not executed because there were filtering or parsing errors.</exception>
        /// <exception cref="CdpErrorResponseException">Thrown as <see cref="AsyncException"/> via events when
        /// recordset Error property is not null.</exception>
        public IObserver<ISeries<TData>> Subscribe<TData>(
            string legacySymbol,
            IDataMapper<TData> dataMapper,
            TickInfo tickInfo)
        {
            // The mapper is checked before the symbol, so a call with both invalid reports the
            // mapper first.
            QUAREVIAUtils.VerifyArgumentNotNull(dataMapper, nameof(dataMapper));
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(legacySymbol, nameof(legacySymbol));
            // None would request no columns at all, so it is rejected here before the query is
            // built.
            QUAREVIAUtils.VerifyArgument(tickInfo != TickInfo.None, "Invalid tick info columns flag.");

            string request = TickSizeInfoQuery.Build(legacySymbol, tickInfo);
            IObserverValueBuilder<ISeries<TData>> valueBuilder = new SeriesValueBuilder<TData>(dataMapper);
            return _cache.GetOrCreateItem(request, _cdpRequestManager, dataMapper, valueBuilder);
        }

        /// <summary>
        /// Static and shared by all instances; it holds no per-subscription state.
        /// </summary>
        private static readonly IDataMapper<TickSizeData> _tickSizeDataMapper = new TickSizeDataMapper();


        private readonly ICdpRequestManager _cdpRequestManager;
        /// <summary>
        /// Separate from any other provider's cache; identical request text only matches within
        /// this instance.
        /// </summary>
        private readonly RecordsetObserverCache _cache = new RecordsetObserverCache();
    }
}
