/*
 * Shares TcaMetricValueObserver instances per pair of order ID and metric name through a
 * ValueReferenceCache. GetOrCreateItem returns the cached observer for the pair, or creates one
 * and adds it. An observer's Release calls onObserverReleased to release its cache reference. When
 * the cache raises ValueRemoved, the removed observer is unsubscribed.
 */
using System;
using QUAREVIA.Framework.Core.Cache.ReferenceCache;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
	using QUAREVIA.Framework.Domain.DataContract.Observers;
	internal sealed class TcaMetricValueObserverCache
	{
		private readonly IOptProviderAccessor _accessor;
		private readonly ValueReferenceCache<TypedPair<UniqueOrderId, string>, IUnsubscribable> _cache;

		public TcaMetricValueObserverCache(IOptProviderAccessor accessor)
		{
			_accessor = QUAREVIAUtils.EnsureArgumentNotNull(accessor, "accessor");
			_cache = new ValueReferenceCache<TypedPair<UniqueOrderId, string>, IUnsubscribable>();
			_cache.ValueRemoved += onCacheValueRemoved;
		}

		public IObserver<T> GetOrCreateItem<T>(UniqueOrderId uniqueOrderId, string metricName)
		{
			TypedPair<UniqueOrderId, string> key = new TypedPair<UniqueOrderId, string>(uniqueOrderId, metricName);
			IUnsubscribable unsubscribable = _cache.GetReference(key);
			if (unsubscribable == null)
			{
				// If Create throws, the exception leaves before Add, so nothing is cached for the
				// key.
				unsubscribable = TcaMetricValueObserver<T>.Create(_accessor, uniqueOrderId, metricName, onObserverReleased);
				_cache.Add(key, unsubscribable);
			}
			// The key does not include T, so asking for the same order and metric with another
			// type fails here. Example: Subscribe<double> then Subscribe<long> gives an
			// InvalidCastException on the second call.
			return (IObserver<T>)unsubscribable;
		}

		private static void onCacheValueRemoved(object sender, CachedValueRemovedEventArgs<IUnsubscribable> e)
		{
			// Unsubscribe catches its own errors, so this handler does not throw from them.
			e.RemovedValue.Unsubscribe();
		}

		private void onObserverReleased(IUnsubscribable observer)
		{
			_cache.ReleaseReference(observer);
		}
	}
}
