/*
 * Subscribes to place-in-queue data for one full symbol, account and distance, using a contract
 * price calculator and an order filter; the observer delivers OrderPlaceInQueueData.
 */
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderPlaceInQueue
{
    internal interface IOrderPlaceInQueueByPriceProvider
    {
        #region Methods

        IObserver<OrderPlaceInQueueData> Subscribe(IContractCustomPriceCalculator contractPriceCalculator, string fullSymbol,
            AccountId accountId, int distance, OrderFilterData orderFilterData);

        #endregion
    }
}
