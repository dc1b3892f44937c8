/*
 * Subscribes, with no arguments, to lists of TcaMetric delivered through an observer.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface ITcaMetricListProvider
    {
        IObserver<IEnumerable<TcaMetric>> Subscribe();
    }
}
