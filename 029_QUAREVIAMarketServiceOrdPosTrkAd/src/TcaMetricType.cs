/*
 * Values follow member position from Undefined = 0, so Boolean is 4 and Bool is 5; Bool and
 * Integer are separate values, not aliases of Boolean and Long.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum TcaMetricType
    {
        Undefined,
        Long,
        Double,
        String,
        Boolean,

        /// <summary>Bool (128 TcaMetricListObserver).</summary>
        Bool,

        /// <summary>Integer (128 TcaMetricListObserver).</summary>
        Integer,

        /// <summary>Absolute (002 AlgoOrderMonitorDataSource).</summary>
        Absolute,

        /// <summary>Percentage (002 AlgoOrderMonitorDataSource).</summary>
        Percentage,
    }
}
