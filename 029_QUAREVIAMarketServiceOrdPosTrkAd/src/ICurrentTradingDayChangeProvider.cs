/*
 * Subscribes for a set of account ids; the observer it returns is typed on AccountId.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface ICurrentTradingDayChangeProvider
    {
        IObserver<AccountId> Subscribe(IEnumerable<AccountId> accountIds);
    }
}
