/*
 * The caller picks the value type T for one metric name on one order.
 */
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface ITcaMetricValueProvider
    {
        IObserver<T> Subscribe<T>(UniqueOrderId id, string metricName);
    }
}
