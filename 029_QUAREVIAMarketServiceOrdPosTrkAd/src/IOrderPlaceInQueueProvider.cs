/*
 * Subscribes, for one symbol and account, to batches of OrderPlaceInQueueData delivered through an
 * observer.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface IOrderPlaceInQueueProvider
    {
        IObserver<IEnumerable<OrderPlaceInQueueData>> Subscribe(string symbol, AccountId accountId);
    }
}
