/*
 * Builds a value of type T from one order filtering result.
 */
using QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderNotificationManager
{
    internal interface IOrderValueCalculator<T>
    {
        T Create(OrderFilteringResult orderFilteringResult);
    }
}
