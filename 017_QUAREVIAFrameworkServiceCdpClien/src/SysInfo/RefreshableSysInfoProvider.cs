using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.SysInfo;

namespace QUAREVIA.Framework.Service.CdpClient.SysInfo
{
    /// <summary>
    /// Defines refreshable sys info provider.
    /// </summary>
    internal sealed class RefreshableSysInfoProvider : ISysInfoProvider
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public RefreshableSysInfoProvider(ISysInfoProvider sysInfoProvider,
            IRefreshableItemsRepository refreshableRepository)
        {
            // Stored as given, with no null checks at construction.
            _sysInfoProvider = sysInfoProvider;
            _refreshableRepository = refreshableRepository;
        }

        /// <summary>
        /// Starts sys info subscriptions.
        /// </summary>
        /// <typeparam name="TData">Type of sys info data.</typeparam>
        /// <param name="ids">Sys info data ids.</param>
        /// <param name="dataUpdateMode">Update mode of requested sys info information.</param>
        /// <param name="dataMapper">Sys  data mapper.</param>
        /// <returns>Sys info observer.</returns>
        public IObserver<TData> Subscribe<TData>(SystemInfoIds ids, DataUpdateMode dataUpdateMode,
            IDataMapper<TData> dataMapper)
        {
            // The inner subscription is created first, then wrapped so the repository can refresh
            // it on demand.
            return RefreshableObserver<TData>.Create(
                _sysInfoProvider.Subscribe(ids, dataUpdateMode, dataMapper),
                _refreshableRepository);
        }

        private readonly ISysInfoProvider _sysInfoProvider;
        private readonly IRefreshableItemsRepository _refreshableRepository;
    }
}
