/*
 * Subscriptions to order events: per-account statistics for a symbol, status batches that pair
 * each IOrderState with its OrderStatusUpdate, and the updates of one order.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface IOrderNotificationProvider
    {
        IObserver<AccountOrderStatisticsData> SubscribeOnAccountOrderStatistics(string symbol, AccountId accountId);

        /// <summary>
        /// Both overloads deliver the same pair batches; one selects by symbol and
        /// AccountCollection, the other by OrderFilterData.
        /// </summary>
        IObserver<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>>> SubscribeOnOrdersStatus(string symbol,
            AccountCollection accountCollection);

        IObserver<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate>>> SubscribeOnOrdersStatus(
            OrderFilterData orderFilterData);

        IObserver<IOrderState> SubscribeOnOrderUpdates(IOrderState orderState);
    }
}
