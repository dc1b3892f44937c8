using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo;

namespace QUAREVIA.Framework.Service.CdpClient.TickSizeInfo
{
    /// <summary>
    /// Defines refreshable tick size info provider.
    /// </summary>
    internal sealed class RefreshableTickSizeInfoProvider : ITickSizeInfoProvider
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public RefreshableTickSizeInfoProvider(ITickSizeInfoProvider tickSizeInfoProvider,
            IRefreshableItemsRepository refreshableItemsRepository)
        {
            // Both dependencies are required, so a null fails at construction rather than at the
            // first Subscribe.
            _tickSizeInfoProvider = QUAREVIAUtils.EnsureArgumentNotNull(tickSizeInfoProvider);
            _refreshableItemsRepository = QUAREVIAUtils.EnsureArgumentNotNull(refreshableItemsRepository);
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
            // Validation, request building and caching happen in the inner provider. This only
            // wraps the returned observer so the repository can refresh it. Create runs on every
            // call, even when the inner observer came from cache.
            return RefreshableObserver<ISeries<TickSizeData>>.Create(
                _tickSizeInfoProvider.Subscribe(legacySymbol),
                _refreshableItemsRepository);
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
        public IObserver<ISeries<TData>> Subscribe<TData>(string legacySymbol, IDataMapper<TData> dataMapper, TickInfo tickInfo)
        {
            // The inner Subscribe runs first, so argument errors such as a None tickInfo are
            // thrown before any wrapper is created or registered.
            return RefreshableObserver<ISeries<TData>>.Create(
                _tickSizeInfoProvider.Subscribe(legacySymbol, dataMapper, tickInfo),
                _refreshableItemsRepository);
        }

        /// <summary>
        /// Inner provider that does the actual subscribing; this class adds only the refresh
        /// wrapping.
        /// </summary>
        private readonly ITickSizeInfoProvider _tickSizeInfoProvider;
        /// <summary>
        /// Receives each wrapped observer through RefreshableObserver.Create.
        /// </summary>
        private readonly IRefreshableItemsRepository _refreshableItemsRepository;
    }
}
