/*
 * Validates bar subscription arguments, builds CDP query text for the latest bar, the latest N
 * bars or a historical time range, and returns an observer obtained from GetOrCreateItem on this
 * provider's RecordsetObserverCache. Each method passes the query, the request manager, the shared
 * mapper and a value builder to the cache. The builder is a LatestValueBuilder for a single bar
 * and a SeriesValueBuilder for a series. Every argument check runs before any query is built, so
 * invalid input never reaches the cache.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClient.CdpManager;
using QUAREVIA.Framework.Service.CdpClient.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Bar;

namespace QUAREVIA.Framework.Service.CdpClient.Bar
{
    sealed class BarProvider : IBarProvider
    {
        public BarProvider(ICdpRequestManager cdpRequestManager)
        {
            _cdpRequestManager = cdpRequestManager;
        }

        IObserver<BarData> IBarProvider.SubscribeOnLast(string legacySymbol, BarSpecification barSpecification)
        {
            legacySymbol.VerifyArgumentNotNullOrEmpty("legacySymbol");
            barSpecification.VerifyArgumentNotNull("barSpecification");
            verifyPriceScale(barSpecification.PriceScale);

            IObserverValueBuilder<BarData> valueBuilder = new LatestValueBuilder<BarData>(_barDataMapper);
            // A lookback of 1 requests only the most recent bar.
            var cdpQuery = BarQuery.Build(legacySymbol, barSpecification, 1u);
            return _cache.GetOrCreateItem(cdpQuery, _cdpRequestManager, _barDataMapper, valueBuilder);
        }

        IObserver<ISeries<BarData>> IBarProvider.SubscribeOnLastRange(string legacySymbol, BarSpecification barSpecification,
                                                                      uint lookbackRange)
        {
            legacySymbol.VerifyArgumentNotNullOrEmpty("legacySymbol");
            barSpecification.VerifyArgumentNotNull("barSpecification");
            // Zero is rejected here, so 1 is the smallest allowed lookback.
            QUAREVIAUtils.VerifyArgument(lookbackRange != 0, "'lookbackRange' should be greater than 0.");
            verifyPriceScale(barSpecification.PriceScale);

            IObserverValueBuilder<ISeries<BarData>> valueBuilder = new SeriesValueBuilder<BarData>(_barDataMapper);
            var cdpQuery = BarQuery.Build(legacySymbol, barSpecification, lookbackRange);
            return _cache.GetOrCreateItem(cdpQuery, _cdpRequestManager, _barDataMapper, valueBuilder);
        }

        IObserver<ISeries<BarData>> IBarProvider.SubscribeOnHistoricalRange(string legacySymbol, BarSpecification barSpecification,
                                                                            ITimeRange timeRange)
        {
            legacySymbol.VerifyArgumentNotNullOrEmpty("legacySymbol");
            barSpecification.VerifyArgumentNotNull("barSpecification");
            timeRange.VerifyArgumentNotNull("timeRange");
            verifyPriceScale(barSpecification.PriceScale);

            IObserverValueBuilder<ISeries<BarData>> valueBuilder = new SeriesValueBuilder<BarData>(_barDataMapper);
            var cdpQuery = BarQuery.Build(legacySymbol, barSpecification, timeRange);
            return _cache.GetOrCreateItem(cdpQuery, _cdpRequestManager, _barDataMapper, valueBuilder);
        }

        /// <summary>
        /// Accepts only the Ask, Bid, Last and Volume scales; any other PriceScale fails
        /// verification, with its value in the message.
        /// </summary>
        static void verifyPriceScale(PriceScale priceScale)
        {
            QUAREVIAUtils.Verify(priceScale == PriceScale.Ask || priceScale == PriceScale.Bid ||
                            priceScale == PriceScale.Last || priceScale == PriceScale.Volume, 
                            "Price scale {0} is not supported.", priceScale);
        }

        /// <summary>
        /// BarDataMapper has no fields, so one static instance is shared by all providers and
        /// subscriptions.
        /// </summary>
        static readonly IDataMapper<BarData> _barDataMapper = new BarDataMapper();

        readonly ICdpRequestManager _cdpRequestManager;
        /// <summary>
        /// Each BarProvider owns its own cache instance.
        /// </summary>
        readonly RecordsetObserverCache _cache = new RecordsetObserverCache();
    }
}
