/*
 * Subscribes to DOM data of a symbol as a series: mapped into a caller type through IDataMapper,
 * with the values chosen by DomValueId flags; as DomData records; or as VolumeData. All three
 * forms take a price scale, an optional depth and an update mode. The volume form may leave out
 * the notification specification, which then defaults to null.
 */
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Service.CdpClientContract.Dom
{
	public interface IDomDataProvider
	{
		IObserver<ISeries<TData>> Subscribe<TData>(string symbol, PriceScale priceScale, int? domDepth, DataUpdateMode updateMode, NotificationSpecification notificationSpecification, DomValueId domValueIds, IDataMapper<TData> dataMapper);
		IObserver<ISeries<DomData>> Subscribe(string symbol, PriceScale priceScale, int? domDepth, DataUpdateMode updateMode, NotificationSpecification notificationSpecification, bool useOrderEstimatedPlaceInQueue);
		IObserver<ISeries<VolumeData>> SubscribeOnVolumeData(string symbol, PriceScale priceScale, int? domDepth, DataUpdateMode updateMode, NotificationSpecification notificationSpecification = null);
	}
}
