/*
 * Decorates another DOM provider so that every observer it returns is wrapped by
 * RefreshableObserver.Create and tied to a shared refreshable-items repository. Each method first
 * forwards its arguments unchanged to the inner provider, where validation, query building and
 * caching take place, and only then wraps the returned observer.
 */
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;

namespace QUAREVIA.Framework.Service.CdpClient.Dom
{
    internal sealed class RefreshableDomDataProvider : IDomDataProvider
    {
        private readonly IDomDataProvider _domDataProvider;
        private readonly IRefreshableItemsRepository _refreshableRepository;

        public RefreshableDomDataProvider(IDomDataProvider domDataProvider, IRefreshableItemsRepository refreshableRepository)
        {
            // Both dependencies are stored as given. The inner provider is reached only through
            // IDomDataProvider, so any implementation can be wrapped, including another decorator.
            this._domDataProvider = domDataProvider;
            this._refreshableRepository = refreshableRepository;
        }

        public IObserver<ISeries<TData>> Subscribe<TData>(string symbol, PriceScale priceScale, int? domDepth, DataUpdateMode updateMode, NotificationSpecification notificationSpecification, DomValueId domValueIds, IDataMapper<TData> dataMapper)
        {
            // The caller's mapper and value ids pass through untouched, and the wrapper's type
            // argument matches the inner observer's ISeries<TData>.
            return RefreshableObserver<ISeries<TData>>.Create(_domDataProvider.Subscribe(symbol, priceScale, domDepth, updateMode, notificationSpecification, domValueIds, dataMapper), _refreshableRepository);
        }

        public IObserver<ISeries<DomData>> Subscribe(string symbol, PriceScale priceScale, int? domDepth, DataUpdateMode updateMode, NotificationSpecification notificationSpecification, bool useOrderEstimatedPlaceInQueue)
        {
            return RefreshableObserver<ISeries<DomData>>.Create(_domDataProvider.Subscribe(symbol, priceScale, domDepth, updateMode, notificationSpecification, useOrderEstimatedPlaceInQueue), _refreshableRepository);
        }

        public IObserver<ISeries<VolumeData>> SubscribeOnVolumeData(string symbol, PriceScale priceScale, int? domDepth, DataUpdateMode updateMode, NotificationSpecification notificationSpecification)
        {
            return RefreshableObserver<ISeries<VolumeData>>.Create(_domDataProvider.SubscribeOnVolumeData(symbol, priceScale, domDepth, updateMode, notificationSpecification), _refreshableRepository);
        }
    }
}
