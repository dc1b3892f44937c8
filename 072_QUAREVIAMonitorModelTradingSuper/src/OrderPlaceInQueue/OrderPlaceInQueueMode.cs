/*
 * The three place-in-queue modes: lots, orders, or both.
 */
namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderPlaceInQueue
{
    public enum OrderPlaceInQueueMode
    {
        Lots,
        Orders,
        LotsAndOrders
    }
}
