/*
 * Subscribes a handler to account statistics for a contract or formula at a filter level, and
 * cancels by that same key.
 */
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;
using SpreadMatrixLib;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    public interface IAccountStatisticsProvider
    {
        void Subscribe(string contractOrFormula, EAccountStatisticsFilter level, DataEventHandler<AccountStatisticsData> dataReceivedHandler);
        void Unsubscribe(string contractOrFormula);
    }
}
