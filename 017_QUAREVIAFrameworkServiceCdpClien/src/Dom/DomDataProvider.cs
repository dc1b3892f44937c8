/*
 * Opens DOM subscriptions. It turns a symbol and its options into a DOM request string and hands
 * that string, a row mapper and a series builder to a per-instance observer cache backed by the
 * CDP request manager. The three public entry points differ only in which DOM values and detail
 * mode they request and which mapper converts rows. All of them route through one private method.
 * That method validates the arguments, creates a SeriesValueBuilder so observers receive a series
 * of mapped items, builds the query and asks the cache for the observer.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClient.CdpManager;
using QUAREVIA.Framework.Service.CdpClient.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;
using System;

namespace QUAREVIA.Framework.Service.CdpClient.Dom
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    internal sealed class DomDataProvider : IDomDataProvider
    {
        /// <summary>
        /// Both mappers are static, so every provider instance and every subscription that uses
        /// them shares them.
        /// </summary>
        private static readonly DomDataMapper _domDataMapper = new DomDataMapper();
        private static readonly VolumeDataMapper _volumeDataMapper = new VolumeDataMapper();

        private readonly ICdpRequestManager _cdpRequestManager;
        /// <summary>
        /// The cache belongs to this instance and receives every query that this provider builds.
        /// </summary>
        private readonly RecordsetObserverCache _cache = new RecordsetObserverCache();

        public DomDataProvider(ICdpRequestManager cdpRequestManager)
        {
            _cdpRequestManager = QUAREVIAUtils.EnsureArgumentNotNull(cdpRequestManager, "cdpRequestManager");
        }

        public IObserver<ISeries<TData>> Subscribe<TData>(string symbol, PriceScale priceScale, int? domDepth,
            DataUpdateMode updateMode, NotificationSpecification notificationSpecification, DomValueId domValueIds, IDataMapper<TData> dataMapper)
        {
            // DetailedDomParameters.None adds no detailed clause to the query, and the caller's
            // mapper decides the item type of the series.
            return subscribe(symbol, priceScale, domDepth, updateMode, notificationSpecification, domValueIds, DetailedDomParameters.None, null, dataMapper);
        }

        public IObserver<ISeries<DomData>> Subscribe(string symbol, PriceScale priceScale, int? domDepth, DataUpdateMode updateMode, NotificationSpecification notificationSpecification, bool useOrderEstimatedPlaceInQueue)
        {
            DomValueId value = DomValueId.All;
            // true requests NumberOfOrdersEstimatedPlaceInQueue detail and false requests
            // ForEachPrice; both ask for every DOM value and map rows with DomDataMapper.
            var detailedDomParameters = useOrderEstimatedPlaceInQueue ? DetailedDomParameters.NumberOfOrdersEstimatedPlaceInQueue : DetailedDomParameters.ForEachPrice;

            return subscribe(symbol, priceScale, domDepth, updateMode, notificationSpecification, value, detailedDomParameters, null, _domDataMapper);
        }

        public IObserver<ISeries<VolumeData>> SubscribeOnVolumeData(string symbol, PriceScale priceScale, int? domDepth, DataUpdateMode updateMode, NotificationSpecification notificationSpecification)
        {
            // Only volume and market values are requested, with no detail, and rows are mapped by
            // VolumeDataMapper.
            const DomValueId value = DomValueId.Volume | DomValueId.Market;

            return subscribe(symbol, priceScale, domDepth, updateMode, notificationSpecification, value, DetailedDomParameters.None, null, _volumeDataMapper);
        }

        /// <summary>
        /// Every public method passes null for detailedDomDepth, so queries from this class carry
        /// no detailedDepth clause.
        /// </summary>
        private IObserver<ISeries<TData>> subscribe<TData>(string symbol, PriceScale priceScale, int? domDepth, DataUpdateMode updateMode, NotificationSpecification notificationSpecification, DomValueId domValueIds, DetailedDomParameters detailedDomParameters, int? detailedDomDepth, IDataMapper<TData> dataMapper)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(symbol, "symbol");
            QUAREVIAUtils.VerifyArgumentNotNull(dataMapper, "dataMapper");
            // A non-null notification specification combined with update mode Disabled fails
            // verification; null is accepted with any mode.
            QUAREVIAUtils.Verify(updateMode != DataUpdateMode.Disabled || notificationSpecification == null, "Notify specification is ignored because update mode is set to disabled.");
            verifyPriceScale(priceScale);

            // A fresh builder is created on each call and handed to the cache together with the
            // query string, mapper and request manager.
            var dataProcessor = new SeriesValueBuilder<TData>(dataMapper);

            var query = DomDataQuery.Build(symbol, domValueIds, priceScale, domDepth, detailedDomParameters, detailedDomDepth, updateMode, notificationSpecification);
            return _cache.GetOrCreateItem<TData, ISeries<TData>>(query, _cdpRequestManager, dataMapper, dataProcessor);
        }

        private static void verifyPriceScale(PriceScale priceScale)
        {
            // Only these four scales pass; any other PriceScale value fails with a message that
            // includes the value.
            QUAREVIAUtils.Verify(priceScale == PriceScale.DisplayScale ||
                priceScale == PriceScale.InternalScale ||
                priceScale == PriceScale.ScaledTo2DecimalFormat ||
                priceScale == PriceScale.ScaledTo4DecimalFormat,
                "Price scale {0} is not supported.", priceScale);
        }
    }
}
