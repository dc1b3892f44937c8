/*
 * Lots is 0, Orders 1 and LotsAndOrders 2; IGlobalTradingPreferences.OrderPlaceInQueueMode returns
 * this type.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public enum OrderPlaceInQueueMode
    {
        Lots,
        Orders,
        LotsAndOrders
    }
}
