/*
 * Supplies the current trading account and raises an event when it changes.
 */
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    public interface ITradingAccountProvider
    {
        AccountId GetAccount();
        event DataEventHandler<AccountId> AccountChanged;
    }
}
