/*
 * Order queries that return observers of order lists; both Subscribe overloads take a
 * SortingCriterion and a SortingOrder, one keyed by symbol, account and status filter, the other
 * by OrderFilterData.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface IOrderQueryProvider
    {
        IObserver<IEnumerable<IOrderState>> Subscribe(string symbol, AccountId accountId,
            OrderStatusFilter statusFilter, SortingCriterion sortingCriterion, SortingOrder sortingOrder);

        IObserver<IEnumerable<IOrderState>> Subscribe(OrderFilterData orderFilterData,
            SortingCriterion sortingCriterion, SortingOrder sortingOrder);

        /// <summary>
        /// Yields a single IOrderState rather than a list.
        /// </summary>
        IObserver<IOrderState> RequestTransactions(IOrderState orderState);
    }
}
