/*
 * Hands out place-in-queue-by-price observers through a keyed cache. Subscribe wraps its arguments
 * in a key, and the cache returns an existing observer for an equal key or builds one with the
 * factory. Each built observer receives releaseOrderStatusObserver as its release callback, so
 * calling Release on it returns its reference to this cache. The working-order and place-in-queue
 * providers are shared by every observer this provider creates.
 */
using System;
using QUAREVIA.Framework.Core.Cache.ReferenceCache;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderPlaceInQueue
{
  internal sealed class OrderPlaceInQueueByPriceProvider : IOrderPlaceInQueueByPriceProvider
  {
    private readonly ObserverKeyedCache<OrderPlaceInQueueByPriceObserverKey, OrderPlaceInQueueByPriceObserver> _orderPlaceInQueueByPriceObserverCache;

    public OrderPlaceInQueueByPriceProvider(IWorkingOrderProvider workingOrderProvider, IOrderPlaceInQueueProvider orderPlaceInQueueProvider)
    {
      // The factory runs only when the cache has no item for the key, and takes every per-observer
      // setting from that key.
      _orderPlaceInQueueByPriceObserverCache = new ObserverKeyedCache<OrderPlaceInQueueByPriceObserverKey, OrderPlaceInQueueByPriceObserver>(key =>
        OrderPlaceInQueueByPriceObserver.Create(workingOrderProvider, key.ContractPriceCalculator, orderPlaceInQueueProvider, key.FullSymbol,
        key.AccountId, key.Distance, key.OrderFilterData, releaseOrderStatusObserver));
    }

    public QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<OrderPlaceInQueueData> Subscribe(IContractCustomPriceCalculator contractPriceCalculator, String fullSymbol,
      AccountId accountId, Int32 distance, OrderFilterData orderFilterData)
    {
      OrderPlaceInQueueByPriceObserverKey key = new OrderPlaceInQueueByPriceObserverKey(contractPriceCalculator, fullSymbol, accountId,
        distance, orderFilterData);
      return _orderPlaceInQueueByPriceObserverCache.GetOrCreateItem(key);
    }

    /// <summary>
    /// Reached through an observer's Release; this hands the reference back to the cache.
    /// </summary>
    private void releaseOrderStatusObserver(OrderPlaceInQueueByPriceObserver observer)
    {
      _orderPlaceInQueueByPriceObserverCache.ReleaseReference(observer);
    }
  }
}
