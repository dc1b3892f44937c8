/*
 * Entry point for subscriptions to per-order TCA metric values. Each Subscribe goes through a
 * cache owned by this instance, so repeated requests for the same order and metric get one shared
 * observer.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
	internal sealed class TcaMetricValueProvider : ITcaMetricValueProvider
	{
		private readonly IOptProviderAccessor _accessor;
		private readonly TcaMetricValueObserverCache _observerCache;

		public TcaMetricValueProvider(IOptProviderAccessor accessor)
		{
			_accessor = QUAREVIAUtils.EnsureArgumentNotNull(accessor, "accessor");
			_observerCache = new TcaMetricValueObserverCache(_accessor);
		}

		public IObserver<T> Subscribe<T>(UniqueOrderId id, string metricName)
		{
			// The cast through object turns the interface back into the concrete observer. A type
			// mismatch with an already cached observer throws inside the cache before this cast.
			TcaMetricValueObserver<T> item = (TcaMetricValueObserver<T>)(object)_observerCache.GetOrCreateItem<T>(id, metricName);
			// The logged hash code matches the created and destroyed entries logged by the
			// observer itself.
			Log.Debug("[TcaMetricValueProvider.Subscribe] Instance with HashCode:{0} returned for requested UniqueOrderId: {1} and MetricName: {2}.", item.GetHashCode(), id, metricName);
			return item;
		}
	}
}
