/*
 * Shares one TcaMetricListObserver among all subscribers using a reference count. Subscribe
 * creates the observer lazily and increments the count. Each Release on the observer calls
 * releaseObserver, which decrements the count and, at zero, unsubscribes the observer and drops it
 * so the next Subscribe builds a new one.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
	using QUAREVIA.Framework.Domain.DataContract.Observers;
	internal sealed class TcaMetricListProvider : ITcaMetricListProvider
	{
		private readonly IOptProviderAccessor _accessor;
		private TcaMetricListObserver _observer;
		private int _referenceCount;

		public TcaMetricListProvider(IOptProviderAccessor accessor)
		{
			_accessor = QUAREVIAUtils.EnsureArgumentNotNull(accessor, "accessor");
			_referenceCount = 0;
		}

		public IObserver<IEnumerable<TcaMetric>> Subscribe()
		{
			if (_observer == null)
			{
				_observer = TcaMetricListObserver.Create(_accessor, releaseObserver);
			}
			// The count rises only after Create succeeds; a failed Create throws before this line.
			_referenceCount++;
			return _observer;
		}

		private void releaseObserver(TcaMetricListObserver observer)
		{
			// Example: two Subscribe calls then two Releases move the count 2, 1, 0. Only the
			// second release unsubscribes, and a later Subscribe creates a fresh observer.
			_referenceCount--;
			if (_referenceCount == 0)
			{
				observer.Unsubscribe();
				if (_observer == observer)
				{
					_observer = null;
				}
			}
			Log.Debug("[TcaMetricListProvider.releaseObserver] Reference count of instance with HashCode:{0} decrecmented.", observer.GetHashCode());
		}
	}
}
