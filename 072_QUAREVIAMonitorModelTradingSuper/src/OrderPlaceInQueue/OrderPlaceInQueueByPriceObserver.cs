/*
 * Tracks, for one symbol and account, the queue entry of the account's working order that rests at
 * the price the calculator reports for a given distance. Create builds the instance and subscribes
 * it at once to three sources: the place-in-queue observer, the working-order observer filtered by
 * the order filter, and the calculator's price changes. A composite state provider combines the
 * calculator and both observers into one state. Each source change recalculates the last value and
 * raises LastChanged, but only while that state is Subscribed; a state change always recalculates
 * and forwards StateChanged. Release passes the instance to the owner's callback, and Unsubscribe
 * detaches all handlers and releases both inner observers and the composite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderPlaceInQueue
{
  internal sealed class OrderPlaceInQueueByPriceObserver : QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<OrderPlaceInQueueData>,
    IReleasable, IUnsubscribable
  {
    private readonly IOrderPlaceInQueueProvider _orderPlaceInQueueProvider;
    private readonly String _fullSymbol;
    private readonly AccountId _accountId;
    private readonly Int32 _distance;
    private readonly OrderFilterData _orderFilterData;
    private readonly IWorkingOrderProvider _workingOrderProvider;
    private readonly IContractCustomPriceCalculator _contractPriceCalculator;

    private QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<IEnumerable<OrderPlaceInQueueData>> _orderPlaceInQueueObserver;
    private QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>>> _workingOrderObserver;
    private OrderPlaceInQueueData _orderPlaceInQueueData;
    private CompositeObserverStateProvider _compositeStateProvider;
    /// <summary>
    /// Invoked by Release with this instance, so the owner decides what releasing means.
    /// </summary>
    private Action<OrderPlaceInQueueByPriceObserver> _releaseMethod;

    private OrderPlaceInQueueByPriceObserver(IWorkingOrderProvider workingOrderProvider, IContractCustomPriceCalculator contractPriceCalculator,
      IOrderPlaceInQueueProvider orderPlaceInQueueProvider, String fullSymbol, AccountId accountId, Int32 distance,
      OrderFilterData orderFilterData, Action<OrderPlaceInQueueByPriceObserver> releaseMethod)
    {
      _fullSymbol = fullSymbol;
      _accountId = accountId;
      _distance = distance;
      _orderFilterData = orderFilterData;
      _workingOrderProvider = workingOrderProvider;
      _contractPriceCalculator = contractPriceCalculator;
      _orderPlaceInQueueProvider = orderPlaceInQueueProvider;
      _releaseMethod = releaseMethod;
    }

    /// <summary>
    /// The constructor is private, so every instance comes from here and is already subscribed when
    /// returned.
    /// </summary>
    public static OrderPlaceInQueueByPriceObserver Create(IWorkingOrderProvider workingOrderProvider, IContractCustomPriceCalculator contractPriceCalculator,
      IOrderPlaceInQueueProvider orderPlaceInQueueProvider, String fullSymbol, AccountId accountId, Int32 distance,
      OrderFilterData orderFilterData, Action<OrderPlaceInQueueByPriceObserver> releaseMethod)
    {
      OrderPlaceInQueueByPriceObserver result = new OrderPlaceInQueueByPriceObserver(workingOrderProvider, contractPriceCalculator,
        orderPlaceInQueueProvider, fullSymbol, accountId, distance, orderFilterData, releaseMethod);
      result.subscribe();
      return result;
    }

    public event DataEventHandler<ObserverState> StateChanged;
    public event DataEventHandler<OrderPlaceInQueueData> LastChanged;

    public OrderPlaceInQueueData GetLast()
    {
      return _orderPlaceInQueueData;
    }

    /// <summary>
    /// A null composite means Unsubscribe has run, because Create always builds one; a new
    /// Unsubscribed state is returned then.
    /// </summary>
    public ObserverState GetState()
    {
      if (_compositeStateProvider == null)
      {
        return new ObserverState(ObserverStatus.Unsubscribed, "Observer has been unsubscribed.");
      }

      return _compositeStateProvider.GetState();
    }

    public void Release()
    {
      _releaseMethod.Invoke(this);
    }

    /// <summary>
    /// Each step null-checks and clears its field, so a later call skips the released observers.
    /// The composite's handler is removed first, so state changes raised while the inner observers
    /// are released are not forwarded.
    /// </summary>
    public void Unsubscribe()
    {
      if (_compositeStateProvider != null)
      {
        _compositeStateProvider.StateChanged -= onStateChanged;
        _compositeStateProvider.Release();
        _compositeStateProvider = null;
      }

      if (_orderPlaceInQueueObserver != null)
      {
        _orderPlaceInQueueObserver.LastChanged -= onOrderPlaceInQueueObserverLastChanged;
        _orderPlaceInQueueObserver.Release();
        _orderPlaceInQueueObserver = null;
      }

      if (_workingOrderObserver != null)
      {
        _workingOrderObserver.LastChanged -= onWorkingOrderObserverLastChanged;
        _workingOrderObserver.Release();
        _workingOrderObserver = null;
      }

      // Only the handler is removed; the calculator is not released here.
      _contractPriceCalculator.PriceChanged -= onContractPriceCalculatorPriceChanged;
    }

    private void subscribe()
    {
      _orderPlaceInQueueObserver = _orderPlaceInQueueProvider.Subscribe(_fullSymbol, _accountId);
      _orderPlaceInQueueObserver.LastChanged += onOrderPlaceInQueueObserverLastChanged;

      _workingOrderObserver = _workingOrderProvider.Subscribe(_orderFilterData);
      _workingOrderObserver.LastChanged += onWorkingOrderObserverLastChanged;

      _contractPriceCalculator.PriceChanged += onContractPriceCalculatorPriceChanged;

      // Built after both observer fields are set because the composite wraps them; its
      // StateChanged is hooked only after it exists.
      _compositeStateProvider = createCompositeStateProvider();
      _compositeStateProvider.StateChanged += onStateChanged;
    }

    private void onWorkingOrderObserverLastChanged(Object sender, DataEventArgs<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>>> e)
    {
      updateDataAndNotify();
    }

    private void onOrderPlaceInQueueObserverLastChanged(Object sender, DataEventArgs<IEnumerable<OrderPlaceInQueueData>> e)
    {
      updateDataAndNotify();
    }

    private void onContractPriceCalculatorPriceChanged(Object sender, EventArgs e)
    {
      updateDataAndNotify();
    }

    /// <summary>
    /// The recalculation is not gated: calculate returns null unless the state is Subscribed, so a
    /// drop to any other state clears the last value.
    /// </summary>
    private void onStateChanged(Object sender, DataEventArgs<ObserverState> e)
    {
      _orderPlaceInQueueData = calculate();
      EventsHelper.SafeInvoke(StateChanged, this, e);
    }

    /// <summary>
    /// Skips work after Unsubscribe or while any source is not yet Subscribed, so LastChanged never
    /// reports data built on incomplete sources.
    /// </summary>
    private void updateDataAndNotify()
    {
      ObserverState currentState = GetState();
      if (Object.ReferenceEquals(currentState, null) || currentState.Status != ObserverStatus.Subscribed)
      {
        return;
      }

      _orderPlaceInQueueData = calculate();
      EventsHelper.SafeInvoke(LastChanged, this, new DataEventArgs<OrderPlaceInQueueData>(_orderPlaceInQueueData));
    }

    /// <summary>
    /// Returns null if the state is not Subscribed, there is no target price, no working order sits
    /// at that price, or no queue entry at that price belongs to a working order.
    /// </summary>
    private OrderPlaceInQueueData calculate()
    {
      if (_compositeStateProvider == null || _compositeStateProvider.GetState().Status != ObserverStatus.Subscribed)
      {
        return null;
      }

      // The target price for the configured distance; a null result means no value can be
      // produced.
      PriceKey? priceKey = _contractPriceCalculator.GetLastPrice(_distance);
      if (priceKey == null)
      {
        return null;
      }

      // The current best bid and ask are passed to GetOrderPrice when working out each working
      // order's price.
      Double? bestAskPrice = _contractPriceCalculator.MarketData.GetBestPrice(PriceType.Ask);
      Double? bestBidPrice = _contractPriceCalculator.MarketData.GetBestPrice(PriceType.Bid);

      // Collects client ids of working orders whose price DoubleUtility.Compare treats as equal to
      // the target price.
      List<String> workingOrderClientIds = _workingOrderObserver.GetLast()
        .Where(pair => DoubleUtility.Compare(OrdersUtility.GetOrderPrice(pair.First, bestBidPrice, bestAskPrice),
          priceKey.Value.PriceValue) == 0)
        .Select(pair => pair.First.PlacedOrder.ClientId)
        .ToList();
      if (workingOrderClientIds.Count == 0)
      {
        return null;
      }

      // Queue entries at the same target price, matched with the same comparison.
      List<OrderPlaceInQueueData> orderPlacesInQueue = _orderPlaceInQueueObserver.GetLast()
        .Where(data => DoubleUtility.Compare(data.Price, priceKey.Value.PriceValue) == 0)
        .ToList();
      if (orderPlacesInQueue.Count == 0)
      {
        return null;
      }

      // "For each unique price group, the order with the lowest "Lots Before" value will be used unless there is no working order at that particular price. If there are no working orders at the lowest lots before, the group will be processed using the next highest lots before order."
      orderPlacesInQueue.Sort((lhw, rhw) => lhw.LotsBeforeCount.CompareTo(rhw.LotsBeforeCount));

      // After the ascending sort, the first entry whose order is working wins. Example: entries
      // with LotsBeforeCount 5 (order A, not working) and 12 (order B, working) give B.
      foreach (OrderPlaceInQueueData data in orderPlacesInQueue)
      {
        // Queue entries are matched to working orders by comparing OrderId with the placed order's
        // ClientId.
        if (workingOrderClientIds.Contains(data.OrderId))
        {
          return data;
        }
      }

      return null;
    }

    /// <summary>
    /// Wraps the calculator and two adapters around the inner observers; the strings label each
    /// source.
    /// </summary>
    private CompositeObserverStateProvider createCompositeStateProvider()
    {
      return CompositeObserverStateProvider.Create(new List<IObserverStateProvider>
        {
          _contractPriceCalculator,
          new ObserverStateProvider<IEnumerable<OrderPlaceInQueueData>>(_orderPlaceInQueueObserver, "OrderPlaceInQueueByPriceObserver._orderPlaceInQueueObserver"),
          new ObserverStateProvider<IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>>>(_workingOrderObserver, "OrderPlaceInQueueByPriceObserver._workingOrderObserver")
        },
        StateAggregator.CreateStrongAggregator());
    }
  }
}
