/*
 * Builds the trading-cell value for a ladder price by running three filter and calculator pairs on
 * the same converted orders: the main working-orders pair, an inside-market pair, and a total-size
 * pair. The total-size pair targets the market price of the configured PriceType. Each
 * ProcessChangedOrders call first pushes fresh parameters into the filters, then filters and
 * calculates. Last, it reads the stored main result to flag buy orders at the best bid and sell
 * orders at the best ask, and to pick NewestOrder. The stored results back OrderStates and
 * InsideMarketOrderStates between calls.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Monitor.Domain.Data.CellsData;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderProvider;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.TradingSupervisor.PriceCalculatorManager;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using QUAREVIA.Monitor.Model.TradingSupervisorContract.OrderNotificationManager;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.OrderNotificationManager
{
    internal sealed class MarketOrderValueOutput : OrderValueOutputBase
    {
        #region Constructors

        public MarketOrderValueOutput(IOrderFilter orderFilter, IOrderValueCalculator<WorkingOrdersData> orderValueCalculator,
            IOrderFilter insideMarketOrderFilter, IOrderValueCalculator<InsideMarketWorkingOrderData> insideMarketOrderValueCalculator,
            IOrderFilter totalOrderFilter, IOrderValueCalculator<decimal> totalOrderSizeCalculator,
            IWorkingOrderProvider workingOrderProvider, IPriceCalculatorManager priceCalculatorManager, 
            IOrderSizeAndPositionFormatter orderSizeFormatter, OrderFilterData orderFilterData,
            SymbolId symbolId, int distance, PriceType priceType)
        :base(orderFilter, orderValueCalculator, workingOrderProvider, priceCalculatorManager,
            orderSizeFormatter, orderFilterData, symbolId, distance, priceType)

        {
            _insideMarketOrderFilter = insideMarketOrderFilter.EnsureArgumentNotNull("insideMarketOrderFilter");
            _insideMarketOrderValueCalculator = insideMarketOrderValueCalculator.EnsureArgumentNotNull(
                "insideMarketOrderValueCalculator");
            _totalOrdersSizeFilter = totalOrderFilter.EnsureArgumentNotNull("totalOrderFilter");
            _totalOrdersSizeCalculator = totalOrderSizeCalculator.EnsureArgumentNotNull("totalOrderSizeCalculator");

            // Both results start as OrderFilteringResult.Empty, so OrderStates and
            // InsideMarketOrderStates have a result to read before the first processing.
            _orderFilteringResult = OrderFilteringResult.Empty;
            _insideMarketOrdersFilteringResult = OrderFilteringResult.Empty;
        }
        #endregion

        #region Protected methos

        protected override void ProcessChangedOrders(IEnumerable<TypedPair<IOrderState, OrderStatusUpdate?>> rawOrders)
        {
            try
            {
                // Clearing these first means every early return below leaves no value and no
                // newest order, rather than stale ones from an earlier call.
                NewestOrder = null;
                Value = null;

                // Only a Clean request state is processed; any other state leaves Value null.
                if (State != ValueRequestState.Clean)
                {
                    return;
                }

                if (rawOrders == null)
                {
                    return;
                }

                // The last price at Distance is the price this cell compares orders against.
                // Without it nothing can be filtered, so processing stops.
                var currentPriceKey = ContractPriceCalculator.GetLastPrice(Distance);
                if(currentPriceKey == null)
                {
                    return;
                }

                var currentPrice = currentPriceKey.Value.PriceValue;

                // This is the target price for the total-size pair. It may be null when the market
                // has no price of that type.
                var totalWorkingOrdersSizeTarget = 
                   ContractPriceCalculator.MarketData.GetOriginPrice(PriceType);

                var bestAskOrderPrice = ContractPriceCalculator.MarketData.GetOriginPrice(PriceType.BestAskOrderPrice);
                var bestBidOrderPrice = ContractPriceCalculator.MarketData.GetOriginPrice(PriceType.BestBidOrderPrice);

                // The orders are converted once, and the same sequence goes to all three filters,
                // so every figure in the cell comes from the same set of orders.
                var orders = ConvertOrders(rawOrders);

                // SetParameters must come before Filter. It clears a CachingOrderFilter's cached
                // result, and a caching filter that was never given parameters logs an error and
                // returns an empty result.
                OrderFilter.SetParameters(orders, ContractPriceCalculator, currentPrice, PriceType, bestAskOrderPrice, bestBidOrderPrice);
                _insideMarketOrderFilter.SetParameters(orders, ContractPriceCalculator, currentPrice, 
                    PriceType, bestAskOrderPrice, bestBidOrderPrice);
                // When the target is null, the total filter gets no new parameters, and the total
                // is reported as 0 below without calling that filter.
                if (totalWorkingOrdersSizeTarget != null)
                {
                    _totalOrdersSizeFilter.SetParameters(orders, ContractPriceCalculator, totalWorkingOrdersSizeTarget.Value,
                        PriceType, bestAskOrderPrice, bestBidOrderPrice);
                }

                // These calls must follow the SetParameters calls. They must also run before
                // checkOrdersExistForBestBidAsk and NewestOrder, because those read the
                // _orderFilteringResult that calculateWorkingOrdersData stores.
                var workingOrdersData = calculateWorkingOrdersData();
                var insideMarketWorkingOrderData = calculateInsideMarketWorkingOrdersData();
                var totalWorkingOrdersSize = totalWorkingOrdersSizeTarget != null
                    ? calculateTotalWorkingOrdersSize()
                    : 0;
                bool isBuyOrderAtBestBidExists;
                bool isSellOrderAtBestAskExists;
                checkOrdersExistForBestBidAsk(bestBidOrderPrice, bestAskOrderPrice, 
                              out isBuyOrderAtBestBidExists, out isSellOrderAtBestAskExists);

                // When the main result holds out-of-view orders, no newest order is reported.
                NewestOrder = _orderFilteringResult.AreThereOrdersWithNonOutputPrice ? 
                  null : OrdersUtility.GetNewestOrder(_orderFilteringResult.FilteredOrders);
                var formatedData = FormatData(workingOrdersData);
                var orderCellData = new WorkingOrderTradingCellData(workingOrdersData, 
                    insideMarketWorkingOrderData, totalWorkingOrdersSize,
                    currentPrice, isBuyOrderAtBestBidExists, isSellOrderAtBestAskExists, formatedData);
                Value = new OutputData<WorkingOrderTradingCellData>(orderCellData, orderCellData.ToString());
            }
            catch (MonitorModelException ex)
            {
                // Only MonitorModelException is caught here; other exceptions propagate. The
                // stored filtering results are not reset, so OrderStates can still return a list
                // from this call or an earlier one.
                NewestOrder = null;
                Value = null;

                Log.Error(ex, "[MarketOrderValueOutput.ProcessChangedOrders] Exception occurred during processing changed orders.");
            }
        }

        #endregion

        #region Public methos

        /// <summary>
        /// Replaces the total-size filter. The new filter gets parameters only on the next
        /// ProcessChangedOrders call whose target price is non-null.
        /// </summary>
        public void UpdateTotalOrdersSizeFilter(IOrderFilter newFilter)
        {
            ExceptionUtils.VerifyArgumentNotNull(newFilter, "newFilter");

            _totalOrdersSizeFilter = newFilter;
        }

        public override IList<IOrderState> OrderStates { get { return _orderFilteringResult.FilteredOrders; } }
        public IList<IOrderState> InsideMarketOrderStates { get { return _insideMarketOrdersFilteringResult.FilteredOrders; } }
        #endregion

        #region Private methods

        private WorkingOrdersData calculateWorkingOrdersData()
        {
            
            // The result is kept in a field because OrderStates, NewestOrder and
            // checkOrdersExistForBestBidAsk all read it after this call.
            _orderFilteringResult = OrderFilter.Filter();

            return OrderValueCalculator.Create(_orderFilteringResult);
        }

        private InsideMarketWorkingOrderData calculateInsideMarketWorkingOrdersData()
        {
            
            _insideMarketOrdersFilteringResult = _insideMarketOrderFilter.Filter();

            return _insideMarketOrderValueCalculator.Create(_insideMarketOrdersFilteringResult);
        }

        private decimal  calculateTotalWorkingOrdersSize()
        {

            _totalOrdersSizeFilteringResult = _totalOrdersSizeFilter.Filter();

            return _totalOrdersSizeCalculator.Create(_totalOrdersSizeFilteringResult);

        }

        /// <summary>
        /// Scans the main filtered orders. The first flag is set when a Buy order's price compares
        /// equal to the best bid, and the second when a Sell order's price compares equal to the
        /// best ask. The loop ends early once both are true; for example, a Buy at the best bid
        /// followed by a Sell at the best ask stops the scan after the second order.
        /// </summary>
        private void checkOrdersExistForBestBidAsk(double? bestBidPrice, double? bestAskPrice, out bool isBuyOrderAtBestBidExists, out bool isSellOrderAtBestAskExists)
        {
            isBuyOrderAtBestBidExists = false;
            isSellOrderAtBestAskExists = false;
            foreach (var order in _orderFilteringResult.FilteredOrders)
            {
				var orderPrice = OrdersUtility.GetOrderPrice(order, bestBidPrice, bestAskPrice);
                isBuyOrderAtBestBidExists |= bestBidPrice.Compare(orderPrice) == 0 &&
                    order.Side == OrderSide.Buy;
                isSellOrderAtBestAskExists |= bestAskPrice.Compare(orderPrice) == 0 &&
                    order.Side == OrderSide.Sell;

                if(isBuyOrderAtBestBidExists && isSellOrderAtBestAskExists)
                {
                    break;
                }
            }
        }

        #endregion

        #region Private fields

        private OrderFilteringResult _orderFilteringResult;
        private readonly IOrderValueCalculator<InsideMarketWorkingOrderData> _insideMarketOrderValueCalculator;
        private readonly IOrderFilter _insideMarketOrderFilter;
        private OrderFilteringResult _insideMarketOrdersFilteringResult;

        private readonly IOrderValueCalculator<decimal> _totalOrdersSizeCalculator;
        /// <summary>
        /// Not readonly, because UpdateTotalOrdersSizeFilter can replace it.
        /// </summary>
        private IOrderFilter _totalOrdersSizeFilter;
        /// <summary>
        /// Written only by calculateTotalWorkingOrdersSize; it keeps the last total-size result.
        /// </summary>
        private OrderFilteringResult _totalOrdersSizeFilteringResult;
        #endregion
    }
}
