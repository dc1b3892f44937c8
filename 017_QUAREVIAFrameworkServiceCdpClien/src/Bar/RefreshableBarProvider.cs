/*
 * Decorates another IBarProvider. Each subscription is forwarded unchanged to the inner provider,
 * and the observer it returns is wrapped by RefreshableObserver.Create together with the
 * refreshable items repository. Argument checks and query building happen in the inner provider.
 * Any validation failure is therefore thrown from there before wrapping takes place, and no
 * refreshable observer is created for a rejected request.
 */
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Bar;

namespace QUAREVIA.Framework.Service.CdpClient.Bar
{
    sealed class RefreshableBarProvider : IBarProvider
    {
        public RefreshableBarProvider(IBarProvider barProvider, IRefreshableItemsRepository refreshableRepository)
        {
            _barProvider = barProvider;
            _refreshableRepository = refreshableRepository;
        }

        IObserver<BarData> IBarProvider.SubscribeOnLast(string legacySymbol, BarSpecification barSpecification)
        {
            var subscribeOnLastRequestObserver = _barProvider.SubscribeOnLast(legacySymbol, barSpecification);
            // Each wrapper receives the same repository instance held by this provider.
            return RefreshableObserver<BarData>.Create(subscribeOnLastRequestObserver, _refreshableRepository);
        }

        IObserver<ISeries<BarData>> IBarProvider.SubscribeOnLastRange(string legacySymbol, BarSpecification barSpecification,
                                                                      uint lookbackRange)
        {
            var subscribeOnLastRangeRequestObserver = _barProvider.SubscribeOnLastRange(legacySymbol, barSpecification,
                                                                                        lookbackRange);
            // A series observer for a lookback range is wrapped the same way as a single-bar
            // observer.
            return RefreshableObserver<ISeries<BarData>>.Create(subscribeOnLastRangeRequestObserver, _refreshableRepository);
        }

        IObserver<ISeries<BarData>> IBarProvider.SubscribeOnHistoricalRange(string legacySymbol, BarSpecification barSpecification,
                                                                            ITimeRange timeRange)
        {
            var subscribeOnHistoricalRangeRequestObserver = _barProvider.SubscribeOnHistoricalRange(legacySymbol,
                                                                                                    barSpecification,
                                                                                                    timeRange);
            // A historical-range observer is wrapped too, so all three subscription kinds return
            // refreshable observers.
            return RefreshableObserver<ISeries<BarData>>.Create(subscribeOnHistoricalRangeRequestObserver, _refreshableRepository);
        }

        readonly IBarProvider _barProvider;
        readonly IRefreshableItemsRepository _refreshableRepository;
    }
}
