/*
 * Produces the trading-cell value for a single filter and calculator pair. On each
 * ProcessChangedOrders call it gives the filter the current orders, the last price at Distance and
 * the best bid and ask. It then filters, calculates working-order data and wraps that data with
 * its formatted text in Value. The filtered result is kept, so OrderStates reflects the last
 * successful processing.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.TradingSupervisor.PriceCalculatorManager;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderNotificationManager
{
    internal sealed class OrderValueOutput : OrderValueOutputBase
    {
        #region Constructors

        public OrderValueOutput(IOrderFilter orderFilter, IOrderValueCalculator<WorkingOrdersData> orderValueCalculator,
            IWorkingOrderProvider workingOrderProvider, IPriceCalculatorManager priceCalculatorManager, 
            IOrderSizeAndPositionFormatter orderSizeAndPositionFormatter, OrderFilterData orderFilterData,
            SymbolId symbolId, int distance, PriceType priceType)
            :base(orderFilter, orderValueCalculator, workingOrderProvider, priceCalculatorManager,
            orderSizeAndPositionFormatter, orderFilterData, symbolId, distance, priceType)
        {
            // Starts as OrderFilteringResult.Empty, so OrderStates has a result to read before any
            // processing.
            _orderFilteringResult = OrderFilteringResult.Empty;
        }
        #endregion

        #region Protected methods

        protected override void ProcessChangedOrders(
            IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>> rawOrders)
        {
            try
            {
                // Cleared first, so every early return below leaves no value and no newest order.
                NewestOrder = null;
                Value = null;

                // Only a Clean request state is processed.
                if (State != ValueRequestState.Clean)
                {
                    return;
                }

                if (rawOrders == null)
                {
                    return;
                }

                // Without a last price at Distance there is nothing to compare orders against, so
                // processing stops with Value null.
                var currentPriceKey = ContractPriceCalculator.GetLastPrice(Distance);
                if (currentPriceKey == null)
                {
                    return;
                }

                var currentPrice = currentPriceKey.Value.PriceValue;
                var orders = ConvertOrders(rawOrders);

                var bestAskOrderPrice = ContractPriceCalculator.MarketData.GetOriginPrice(PriceType.BestAskOrderPrice);
                var bestBidOrderPrice = ContractPriceCalculator.MarketData.GetOriginPrice(PriceType.BestBidOrderPrice);
                
                // Parameters must be set before Filter. SetParameters clears a caching filter's
                // stored result, so each call filters the new orders instead of returning an old
                // result.
                OrderFilter.SetParameters(orders, ContractPriceCalculator, currentPrice, 
                    PriceType, bestAskOrderPrice, bestBidOrderPrice);
                _orderFilteringResult = OrderFilter.Filter();
                var workingOrdersData = OrderValueCalculator.Create(_orderFilteringResult);

                // When out-of-view orders are present, no newest order is reported.
                NewestOrder = _orderFilteringResult.AreThereOrdersWithNonOutputPrice ? 
                  null : OrdersUtility.GetNewestOrder(_orderFilteringResult.FilteredOrders);
                var formatedData = FormatData(workingOrdersData);
                // This output does no best-bid or best-ask check, so both of those flags are
                // passed as false.
                var orderCellData = new WorkingOrderTradingCellData(workingOrdersData, currentPrice, false, false, formatedData);
                Value = new OutputData<WorkingOrderTradingCellData>(orderCellData, orderCellData.ToString());
            }
            catch (MonitorModelException exception)
            {
                // Only MonitorModelException is caught. _orderFilteringResult is not reset here,
                // so OrderStates may still return the list from this call or an earlier one.
                NewestOrder = null;
                Value = null;
                
                Log.Error(exception,
                    "[OrderValueOutput.ProcessChangedOrders] Exception occurred during processing changed orders.");
            }
        }

        #endregion

        #region Public members

        public override IList<IOrderState> OrderStates
        {
            get { return _orderFilteringResult.FilteredOrders;}
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Replaced on every successful Filter call in ProcessChangedOrders.
        /// </summary>
        private OrderFilteringResult _orderFilteringResult;

        #endregion
    }
}
