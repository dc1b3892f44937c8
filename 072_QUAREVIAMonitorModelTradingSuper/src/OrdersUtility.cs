/*
 * Static helpers that price, pick and configure orders for the trading supervisor, plus enum
 * mappings between the monitor's domain types and the order/position tracker adapter contract.
 * GetOrderPrice resolves one price for an order state: a pending modification price first, then
 * the placed price for its type, then the best quote for market orders. GetNearestOrder uses that
 * price to pick the order closest to a given price, while GetNewestOrder picks by TimeLast alone.
 * CreateDefaultOrderParameters chooses between a non-trading path, a FIT-mode path and a
 * preferences-driven path, then lets the tracker utility adapt priced order types to the contract
 * and account. The class has no fields, so calls need no particular order. Failures show up as NaN
 * prices with a log entry, as a fallback to non-trading parameters, or as exceptions thrown by the
 * Convert overloads and by unsupported default order types.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.TradingSupervisor.OrderPlaceInQueue;
using OrderSpeculationType = QUAREVIA.Monitor.Domain.Data.OrderSpeculationType;
using OrderFillEffect = QUAREVIA.Monitor.Domain.Data.OrderFillEffect;
using OrderPlaceInQueueMode = QUAREVIA.Monitor.Model.TradingSupervisor.OrderPlaceInQueue.OrderPlaceInQueueMode;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;

namespace QUAREVIA.Monitor.Model.TradingSupervisor
{
    /// <summary>Provides useful methods to operate with orders.</summary>
    public static class OrdersUtility
    {
        /// <summary>Returns order price with applied modification.</summary>
        /// <param name="orderState">Order info.</param>
        public static double GetOrderPrice(IOrderState orderState, double? bestBidPrice, double? bestAskPrice)
        {
            // A modification price, when present, wins over every other source, so an order
            // awaiting a price change is measured at its new price. The null check on
            // ModificationData must come first, or reading Price on a missing modification would
            // throw.
            if (orderState.ModificationData != null && orderState.ModificationData.Price != null)
            {
                return (double)orderState.ModificationData.Price;
            }

            // Each priced case casts PlacedOrder to its matching placement data type, so it relies
            // on Type agreeing with the concrete PlacedOrder; a mismatch throws
            // InvalidCastException here.
            switch (orderState.Type)
            {
                case OrderType.Limit:
                    return ((LimitOrderPlacementData)orderState.PlacedOrder).LimitPrice;
                // Stop orders are measured at their trigger price.
                case OrderType.Stop:
                    return ((StopOrderPlacementData)orderState.PlacedOrder).StopPrice;
                case OrderType.Market:
                    // A market order has no price of its own, so it takes the price it would trade
                    // at: a buy uses the ask, any other side uses the bid. With bid 99.75 and ask
                    // 100.00, a buy yields 100.00 and a sell yields 99.75.
                    if (orderState.Side == OrderSide.Buy)
                    {
                        if (bestAskPrice == null)
                        {
                            Log.Error("[OrdersUtility.GetOrderPrice] There is no best ask price for market order. Order id: {0}", orderState.PlacedOrder.ClientId);
                            // NaN is returned rather than thrown, so callers keep running but must
                            // be ready to compare or subtract NaN.
                            return double.NaN;
                        }

                        return (double)bestAskPrice;
                    }

                    if (bestBidPrice == null)
                    {
                        Log.Error("[OrdersUtility.GetOrderPrice] There is no best bid price for market order. Order id: {0}", orderState.PlacedOrder.ClientId);
                        return double.NaN;
                    }
                    return (double)bestBidPrice;
                // Stop-limit orders are measured at their stop price; their limit price is read
                // separately through GetStopLimitOrderLimitPrice.
                case OrderType.StopLimit:
                    return ((StopLimitOrderPlacementData)orderState.PlacedOrder).StopPrice;
            }

            // Reached for any type not matched above, including Undefined and integer values
            // outside the enum.
            Log.Error("[OrdersUtility.GetOrderPrice] Unsupported order type: {0}.", orderState.Type);
            return double.NaN;
        }

        /// <summary>
        /// Return limit order parameter for Stop Limit orders.
        /// </summary>
        /// <param name="orderState">Order state object that should parsed to retrieve limit price.</param>
        /// <returns>Limit price if it is stop limit order otherwise null</returns>
        public static double? GetStopLimitOrderLimitPrice(IOrderState orderState)
        {
            // A null state yields null instead of throwing, the same result as any order that is
            // not stop-limit.
            if (orderState == null) return null;

            // The cast to double? gives both branches of the conditional a common type, so null
            // can be the other branch.
            return orderState.Type == OrderType.StopLimit
                ? (double?)((StopLimitOrderPlacementData)orderState.PlacedOrder).LimitPrice
                : null;
        }

        /// <summary>Returns order with last time change.</summary>
        /// <param name="orders">Collection of orders, filtered by order price.</param>
        public static IOrderState GetNewestOrder(IEnumerable<IOrderState> orders)
        {
            // Stays null when the sequence is empty, which is what the caller then receives.
            IOrderState newestOrder = null;
            var newestTime = DateTime.MinValue;
            foreach (IOrderState orderState in orders)
            {
                // Only a strictly later TimeLast replaces the candidate, so on equal times the
                // first one enumerated is kept. Times 10:00, 10:05, 10:05 select the second order.
                // An order whose TimeLast equals DateTime.MinValue is never selected.
                if (newestTime >= orderState.TimeLast)
                {
                    continue;
                }
                newestTime = orderState.TimeLast;
                newestOrder = orderState;
            }
            return newestOrder;
        }

        /// <summary>
        /// Returns the nearest order to the current price.
        /// </summary>
        /// <remarks>
        /// If there are two orders with the same distance, the order with newest time stamp is returned.
        /// </remarks>
        /// <param name="filteredOrders">Orders filtered by symbol.</param>
        /// <param name="currentPrice">Current price.</param>
        public static IOrderState GetNearestOrder(IEnumerable<IOrderState> filteredOrders, double currentPrice, double? bestBidPrice, double? bestAskPrice)
        {
            IOrderState nearestOrder = null;
            // Starting at MaxValue lets the first finite delta compare as smaller and become the
            // candidate.
            double nearestDelta = double.MaxValue;
            foreach (var orderState in filteredOrders)
            {
                // Distance is absolute, so orders above and below the price compete equally: with
                // currentPrice 100, a limit at 99.5 and a stop at 100.5 both give delta 0.5.
                double delta = Math.Abs(GetOrderPrice(orderState, bestBidPrice, bestAskPrice) - currentPrice);
                int compareValue = DoubleUtility.Compare(delta, nearestDelta);
                // On a tie the candidate is replaced only by a strictly newer TimeLast. In the
                // 99.5 and 100.5 example, the newer of the two wins. The nearestOrder null check
                // lets the first order be taken even when its delta compares equal to the starting
                // value.
                if (compareValue < 0 || (compareValue == 0 && (nearestOrder == null || orderState.TimeLast > nearestOrder.TimeLast)))
                {
                    nearestDelta = delta;
                    nearestOrder = orderState;
                }
            }
            return nearestOrder;
        }

        /// <summary>
        /// Creates <see cref="OrderParameters"/> with default parameters.
        /// </summary>
        /// <param name="symbolSpecification">Symbol to get parameters for.</param>
        /// <param name="preferencesProvider">Provides user preferences.</param>
        /// <param name="ordPosTrkUtility">The order position tracker utility.</param>
        /// <param name="orderType">The default order type.</param>
        /// <param name="accountId">Identifies account.</param>
        /// <param name="isTradingEnabled">True if trading is enabled; otherwise, false.</param>
        /// <returns>An instance of <see cref="OrderParameters"/> with specifed order type and default.</returns>
        public static OrderParameters CreateDefaultOrderParameters(bool isTradingEnabled, SymbolSpecification symbolSpecification, ITradingPreferencesProvider preferencesProvider, IOrdPosTrkUtility ordPosTrkUtility, DefaultOrderType orderType, AccountId accountId)
        {
            // These null checks throw before any branch runs; accountId and orderType are not
            // checked here.
            ExceptionUtils.VerifyArgumentNotNull(symbolSpecification, "symbolSpecification");
            ExceptionUtils.VerifyArgumentNotNull(preferencesProvider, "preferencesProvider");
            ExceptionUtils.VerifyArgumentNotNull(ordPosTrkUtility, "ordPosTrkUtility");

            // When trading is disabled or the symbol is unresolved, user preferences and
            // contract/account adaptation are skipped entirely.
            if (isTradingEnabled == false || symbolSpecification.ResolveState != ResolveState.Resolved)
            {
                return getNonTradingOrderParameters(symbolSpecification, ordPosTrkUtility, orderType, accountId);
            }

            OrderParameters orderParameters;
            try
            {
                orderParameters = getInstrumentOrderParameters(symbolSpecification, preferencesProvider, ordPosTrkUtility, orderType, accountId);
                // Only priced types go through adaptation. For example, FIT-mode Market yields
                // Undefined parameters, which are returned here unchanged.
                if (orderParameters.OrderType != OrderType.Limit && orderParameters.OrderType != OrderType.Stop && orderParameters.OrderType != OrderType.StopLimit)
                {
                    return orderParameters;
                }

                OrderType adaptedOrderType;
                ExecuteInstructions adaptedExecuteInstructions;
                int adaptedGenericOrderId;
                // The tracker utility may change the type, execute instructions and generic order
                // id for this symbol and account, and its out values replace the originals.
                ordPosTrkUtility.AdaptForContractAccount(symbolSpecification.FullSymbol, accountId,
                    orderParameters.OrderType, orderParameters.ExecuteInstructions, orderParameters.GenericOrderId, out adaptedOrderType, out adaptedExecuteInstructions, out adaptedGenericOrderId);

                // AggressiveFlag is not passed to the adaptation, so it is carried over from the
                // unadapted parameters.
                return new OrderParameters(adaptedOrderType, adaptedExecuteInstructions, adaptedGenericOrderId, orderParameters.AggressiveFlag);
            }
            catch (Exception e)
            {
                // An exception from the preferences lookup, the adaptation or an unsupported order
                // type is logged, and non-trading defaults are used instead. The fallback can
                // itself throw MonitorModelException for an unsupported orderType, and that
                // exception leaves this method.
                Log.Error(e, "[OrdersUtility.CreateDefaultOrderParameters] failed to create default order parameters.");
                return getNonTradingOrderParameters(symbolSpecification, ordPosTrkUtility, orderType, accountId);
            }
        }

        /// <summary>
        /// Converts <see cref="OrderSpeculationType"/> into the external presentation.
        /// </summary>
        /// <param name="orderSpeculationType">The order speculation type.</param>
        /// <returns>An instance of <see cref="QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSpeculationType"/>.</returns>
        public static QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSpeculationType Convert(OrderSpeculationType orderSpeculationType)
        {
            // Values are mapped case by case by name, so the numeric values of the two enums need
            // not line up.
            switch (orderSpeculationType)
            {
                case OrderSpeculationType.Unset:
                    return QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSpeculationType.Unset;
                case OrderSpeculationType.Speculative:
                    return QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSpeculationType.Speculative;
                case OrderSpeculationType.Hedge:
                    return QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSpeculationType.Hedge;
                case OrderSpeculationType.Arbitrage:
                    return QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSpeculationType.Arbitrage;
                case OrderSpeculationType.None:
                    // Roots that need no speculation type place their orders with None.
                    return QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSpeculationType.None;
            }

            // Any other value, such as an undefined cast integer, is logged and thrown rather
            // than mapped to Unset.
            throw ExceptionUtils.CreateAndLog("OrdersUtility", "Convert", "Failed to convert order speculation type: {0}.", orderSpeculationType);
        }

        /// <summary>
        /// Converts <see cref="QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSpeculationType"/> into the internal presentation.
        /// </summary>
        /// <param name="orderSpeculationType">The order speculation type.</param>
        /// <returns>An instance of <see cref="OrderSpeculationType"/>.</returns>
        public static OrderSpeculationType Convert(QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSpeculationType orderSpeculationType)
        {
            // Only four values have a case here; a contract None or any other value reaches the
            // throw. A round trip from internal to contract and back therefore works only for
            // Unset, Speculative, Hedge and Arbitrage.
            switch (orderSpeculationType)
            {
                case QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSpeculationType.Unset:
                    return OrderSpeculationType.Unset;
                case QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSpeculationType.Speculative:
                    return OrderSpeculationType.Speculative;
                case QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSpeculationType.Hedge:
                    return OrderSpeculationType.Hedge;
                case QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSpeculationType.Arbitrage:
                    return OrderSpeculationType.Arbitrage;
            }

            throw ExceptionUtils.CreateAndLog("OrdersUtility", "Convert", "Failed to convert order speculation type: {0}.", orderSpeculationType);
        }

        /// <summary>
        /// Converts <see cref="OrderFillEffect"/> into the external presentation.
        /// </summary>
        /// <param name="orderFillEffect">The order fill effect.</param>
        /// <returns>An instance of <see cref="QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderFillEffect"/>.</returns>
        public static QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderFillEffect Convert(OrderFillEffect orderFillEffect)
        {
            // All six internal values are mapped, including Auto.
            switch (orderFillEffect)
            {
                case OrderFillEffect.Unset:
                    return QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderFillEffect.Unset;
                case OrderFillEffect.AddToPosition:
                    return QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderFillEffect.AddToPosition;
                case OrderFillEffect.ReverseOutPosition:
                    return QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderFillEffect.ReverseOutPosition;
                case OrderFillEffect.Offset:
                    return QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderFillEffect.Offset;
                case OrderFillEffect.ReduceOrClosePosition:
                    return QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderFillEffect.ReduceOrClosePosition;
                case OrderFillEffect.Auto:
                    // Roots without an open/close type place their orders with Auto.
                    return QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderFillEffect.Auto;
            }

            throw ExceptionUtils.CreateAndLog("OrdersUtility", "Convert", "Failed to convert order fill effect: {0}.", orderFillEffect);
        }

        /// <summary>
        /// Converts <see cref="QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderFillEffect"/> into the internal presentation.
        /// </summary>
        /// <param name="orderFillEffect">The order fill effect.</param>
        /// <returns>An instance of <see cref="OrderFillEffect"/>.</returns>
        public static OrderFillEffect Convert(QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderFillEffect orderFillEffect)
        {
            // Auto has no case in this direction and throws, like any other unlisted value.
            switch (orderFillEffect)
            {
                case QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderFillEffect.Unset:
                    return OrderFillEffect.Unset;
                case QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderFillEffect.AddToPosition:
                    return OrderFillEffect.AddToPosition;
                case QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderFillEffect.ReverseOutPosition:
                    return OrderFillEffect.ReverseOutPosition;
                case QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderFillEffect.Offset:
                    return OrderFillEffect.Offset;
                case QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderFillEffect.ReduceOrClosePosition:
                    return OrderFillEffect.ReduceOrClosePosition;
            }

            throw ExceptionUtils.CreateAndLog("OrdersUtility", "Convert", "Failed to convert order fill effect: {0}.", orderFillEffect);
        }

        /// <summary>
        /// Converts <see cref="QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderPlaceInQueueMode "/> into the internal presentation.
        /// </summary>
        /// <param name="orderPlaceInQueueMode">The order place in queue mode.</param>
        /// <returns>An instance of <see cref="OrderPlaceInQueueMode"/>.</returns>
        public static OrderPlaceInQueueMode Convert(QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderPlaceInQueueMode orderPlaceInQueueMode)
        {
            // Only the three listed modes are mapped; any other value is turned into a logged
            // exception by CreateAndLog and thrown.
            switch (orderPlaceInQueueMode)
            {
                case QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderPlaceInQueueMode.Lots:
                    return OrderPlaceInQueueMode.Lots;
                case QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderPlaceInQueueMode.Orders:
                    return OrderPlaceInQueueMode.Orders;
                case QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderPlaceInQueueMode.LotsAndOrders:
                    return OrderPlaceInQueueMode.LotsAndOrders;
            }

            throw ExceptionUtils.CreateAndLog("OrdersUtility", "Convert", "Failed to convert order place in queue mode: {0}.", orderPlaceInQueueMode);
        }

        /// <summary>Returns created order parameters for the specified symbol.</summary>
        /// <param name="symbolSpecification">Symbol to get parameters for.</param>
        /// <param name="preferencesProvider">Provides preferences info.</param>
        /// <param name="ordPosTrkUtility">The order position tracker utility.</param>
        /// <param name="orderType">The default order type.</param>
        /// <param name="accountId">Identifies account.</param>
        /// <returns>Default order parameters.</returns>
        /// <exception cref="MonitorModelException">Order type is not supported.</exception>
        /// <exception cref="ArgumentNullException">Symbol should not be null.</exception>
        private static OrderParameters getInstrumentOrderParameters(SymbolSpecification symbolSpecification, ITradingPreferencesProvider preferencesProvider, IOrdPosTrkUtility ordPosTrkUtility, DefaultOrderType orderType, AccountId accountId)
        {
            // FIT mode is checked before preferences are read, so a FIT symbol never reaches the
            // preferences provider.
            if (ordPosTrkUtility.IsFitModeRequired(symbolSpecification.FullSymbol, accountId))
            {
                return getFitInstrumentOrderParameters(orderType);
            }

            // Preferences are looked up by PreferenceSymbol, while the FIT check and the later
            // adaptation use FullSymbol.
            var translatedSymbol = symbolSpecification.PreferenceSymbol;
            IContractAccountTradingPreferences accountTradingPreferences = preferencesProvider.GetContractAccountTradingPreferences(translatedSymbol, accountId);

            OrderParameters orderParameters;
            switch (orderType)
            {
                case DefaultOrderType.Limit:
                    // Limit uses plain defaults; the preferences fetched above are not used in
                    // this case.
                    orderParameters = OrderParameters.GetDefaultOrderParameters(OrderType.Limit);
                    break;
                case DefaultOrderType.Stop:
                    // Builds a candidate from the account's preferred stop action settings, with
                    // the aggression flag left unset.
                    orderParameters = new OrderParameters(accountTradingPreferences.PreferredStopActionOrderType, accountTradingPreferences.PreferredStopActionExecutionInstruction, accountTradingPreferences.PreferredStopActionGenericOrderTypeId, AggressiveFlag.NotSet);
                    // The preferred settings are kept only when IsDefaultOrderParameters accepts
                    // them and their type is StopLimit. Any other combination, such as a preferred
                    // plain Stop, is replaced by the default Stop parameters.
                    if (!OrderParameters.IsDefaultOrderParameters(orderParameters) || orderParameters.OrderType != OrderType.StopLimit)
                    {
                        orderParameters = OrderParameters.GetDefaultOrderParameters(OrderType.Stop);
                    }
                    break;
                case DefaultOrderType.Market:
                    // A Market default is given Limit parameters on this path, as on the
                    // non-trading path.
                    orderParameters = OrderParameters.GetDefaultOrderParameters(OrderType.Limit);
                    break;
                default:
                    // CreateDefaultOrderParameters catches this and falls back to
                    // getNonTradingOrderParameters, which throws the same kind of exception for
                    // the same value.
                    throw new MonitorModelException(string.Format("Order type is not supported {0}.", orderType));
            }
            return orderParameters;
        }

        /// <summary>
        /// Used when trading is disabled, when the symbol is unresolved, or after the trading path
        /// threw. It depends only on the tracker's FIT check and fixed defaults, never on
        /// preferences.
        /// </summary>
        private static OrderParameters getNonTradingOrderParameters(SymbolSpecification symbolSpecification, IOrdPosTrkUtility ordPosTrkUtility, DefaultOrderType orderType, AccountId accountId)
        {
            // FIT is honored here too, so a FIT symbol gets the same parameters whichever path
            // runs.
            if (ordPosTrkUtility.IsFitModeRequired(symbolSpecification.FullSymbol, accountId))
            {
                return getFitInstrumentOrderParameters(orderType);
            }

            OrderType orderAPIType;
            switch (orderType)
            {
                case DefaultOrderType.Limit:
                // Market falls through to Limit, matching getInstrumentOrderParameters.
                case DefaultOrderType.Market:
                    orderAPIType = OrderType.Limit;
                    break;
                case DefaultOrderType.Stop:
                    orderAPIType = OrderType.Stop;
                    break;
                default:
                    throw new MonitorModelException(string.Format("Order type is not supported {0}.", orderType));
            }

            return OrderParameters.GetDefaultOrderParameters(orderAPIType);
        }

        /// <summary>
        /// Gets order parameters appropriate for FIT mode.
        /// </summary>
        /// <param name="orderType">Type of the order.</param>
        /// <returns>Appropriate order parameters for FIT mode.</returns>
        private static OrderParameters getFitInstrumentOrderParameters(DefaultOrderType orderType)
        {
            OrderParameters orderParameters;
            // In FIT mode, a Limit default becomes a highly aggressive Limit, and a Stop default
            // becomes a semi-aggressive Limit rather than a stop order.
            switch (orderType)
            {
                case DefaultOrderType.Limit:
                    orderParameters = new OrderParameters(OrderType.Limit, AggressiveFlag.HighAggression);
                    break;
                case DefaultOrderType.Stop:
                    orderParameters = new OrderParameters(OrderType.Limit, AggressiveFlag.SemiAggressive);
                    break;
                case DefaultOrderType.Market:
                    // Market gets the Undefined defaults, which CreateDefaultOrderParameters then
                    // returns without contract/account adaptation.
                    orderParameters = OrderParameters.GetDefaultOrderParameters(OrderType.Undefined);
                    break;
                default:
                    throw new MonitorModelException(string.Format("Order type is not supported {0}.", orderType));
            }
            return orderParameters;
        }
    }
}
