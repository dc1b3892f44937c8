/*
 * Decorates another IScaleProvider. Both Subscribe overloads forward their arguments unchanged and
 * wrap the returned observer with RefreshableObserver.Create and the refreshable-items repository.
 * It adds no checks of its own, so argument validation is whatever the inner provider does.
 */
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;

namespace QUAREVIA.Framework.Service.CdpClient.Scale
{
    internal sealed class RefreshableScaleProvider : IScaleProvider
    {
        private readonly IScaleProvider _scaleProvider;
        private readonly IRefreshableItemsRepository _refreshableRepository;

        public RefreshableScaleProvider(IScaleProvider scaleProvider, IRefreshableItemsRepository refreshableRepository)
        {
            _scaleProvider = scaleProvider;
            _refreshableRepository = refreshableRepository;
        }

        IObserver<ScaleData> IScaleProvider.Subscribe(string expression, DataUpdateMode dataUpdateMode)
        {
            return RefreshableObserver<ScaleData>.Create(_scaleProvider.Subscribe(expression, dataUpdateMode), _refreshableRepository);
        }

        /// <summary>
        /// Forwards the caller's column list and mapper as given, and wraps with the same
        /// repository as the ScaleData overload.
        /// </summary>
        public IObserver<TData> Subscribe<TData>(string expression, string requestedColumns, DataUpdateMode dataUpdateMode, IDataMapper<TData> dataMapper)
        {
            return RefreshableObserver<TData>.Create(_scaleProvider.Subscribe(expression, requestedColumns, dataUpdateMode, dataMapper), _refreshableRepository);
        }
    }
}
