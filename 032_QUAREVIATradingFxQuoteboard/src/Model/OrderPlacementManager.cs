/*
 * Turns a quoteboard click, given as a symbol, a bid or ask side and a placement action, into a
 * submitted order. PlaceOrder first checks that trading is allowed and that position and prices
 * are loaded. getOrderPlacementData then derives price, order parameters, duration and size from
 * the action and the injected managers, and picks one of seven placement-data types by order type
 * and trailing flag. When fit mode is required, adaptOrderParametersForFitInstrument rewrites the
 * order into a Limit before that choice. The class keeps no mutable state, and every call re-reads
 * prices and preferences from the managers.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
using QUAREVIA.Trading.FxQuoteboard.Domain;
using QUAREVIA.Trading.FxQuoteboard.Domain.Exception;
using QUAREVIA.Trading.FxQuoteboard.ModelContract;
using DomainOrderSide = QUAREVIA.Market.Domain.Data.OrderSide;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;

namespace QUAREVIA.Trading.FxQuoteboard.Model
{
    /// <summary>
    /// Holds only readonly references set once by the constructor, so one instance serves repeated
    /// PlaceOrder calls; it does no locking of its own.
    /// </summary>
    internal sealed class OrderPlacementManager
    {
        /// <summary>
        /// Supplies the symbol specification. Its FullSymbol names the instrument in every
        /// placement and fit-mode check, and its TradingPreferenceSymbol keys the stop-limit tick
        /// offset.
        /// </summary>
        private readonly SymbolManager _symbolManager;
        /// <summary>
        /// Gates PlaceOrder through IsTradingAllowed and supplies the account id that every order
        /// is placed on.
        /// </summary>
        private readonly TradingStateManager _tradingStateManager;
        /// <summary>
        /// Receives the finished placement data; PlaceOrder calls either PlaceOrder or
        /// PlaceBracketOrder on it, depending on the preferred order mode.
        /// </summary>
        private readonly IOrderManagementProvider _orderManagementProvider;
        /// <summary>
        /// Read only for StopLimit orders, to get the per-account tick offset that sets the limit
        /// price.
        /// </summary>
        private readonly ITradingPreferencesProvider _tradingPreferencesProvider;
        /// <summary>
        /// Decides whether fit mode applies and computes trailing pegs, trailing offsets and the
        /// aggressive flag for adapted orders.
        /// </summary>
        private readonly IOrdPosTrkUtility _ordPosTrkUtility;
        /// <summary>
        /// Source of every market and custom price used here; each helper queries it afresh rather
        /// than sharing one read per order.
        /// </summary>
        private readonly PriceOutputManager _priceOutputManager;
        private readonly PositionOutputManager _positionOutputManager;
        /// <summary>
        /// Provides order mode, speculation type, fill effect, extended side, locate id, duration
        /// and fill policy, and the preferred limit and stop parameters, so most of what shapes an
        /// order comes from here.
        /// </summary>
        private readonly OrderPropertiesManager _orderPropertiesManager;
        private readonly OrderSizeManager _orderSizeManager;

        /// <summary>
        /// Only stores the dependencies, with no null checks, so a missing one surfaces as an
        /// exception the first time a method uses it.
        /// </summary>
        public OrderPlacementManager(
            SymbolManager symbolManager,
            TradingStateManager tradingStateManager,
            IOrderManagementProvider orderManagementProvider,
            ITradingPreferencesProvider tradingPreferencesProvider,
            IOrdPosTrkUtility ordPosTrkUtility,
            PriceOutputManager priceOutputManager,
            PositionOutputManager positionOutputManager,
            OrderPropertiesManager orderPropertiesManager,
            OrderSizeManager orderSizeManager)
        {
            _symbolManager = symbolManager;
            _tradingStateManager = tradingStateManager;
            _orderManagementProvider = orderManagementProvider;
            _tradingPreferencesProvider = tradingPreferencesProvider;
            _ordPosTrkUtility = ordPosTrkUtility;
            _priceOutputManager = priceOutputManager;
            _positionOutputManager = positionOutputManager;
            _orderPropertiesManager = orderPropertiesManager;
            _orderSizeManager = orderSizeManager;
        }

        #region Public methods

        /// <summary>
        /// Validates, builds and submits one order. The availability checks run before any
        /// placement data is built, so a symbol without a position or prices fails here with a
        /// clear message rather than deep inside the helpers.
        /// </summary>
        public void PlaceOrder(SymbolId symbolId, DomainOrderSide orderSide, OrderPlacementAction orderPlacementAction)
        {
            // The checks run in a fixed order: permission, then position, then prices. The first
            // one that fails throws, so the later lookups are never made for a blocked symbol.
            ExceptionUtility.Verify(
                _tradingStateManager.IsTradingAllowed(symbolId),
                "Trading is not allowed for symbol with id {0}.",
                symbolId);
            PositionOutput positionOutput = _positionOutputManager.GetPositionOutput(symbolId);
            ExceptionUtility.Verify(
                positionOutput.State == ValueRequestState.Success,
                "[OrderPlacementManager.PlaceOrder] Position is not available for symbol with id {0}.",
                symbolId);
            // This read is used only for its state; the helpers fetch the price output again when
            // they need actual values.
            PriceOutput priceOutput = _priceOutputManager.GetPriceOutput(symbolId);
            ExceptionUtility.Verify(
                priceOutput.State == ValueRequestState.Success,
                "[OrderPlacementManager.PlaceOrder] Prices are not available for symbol with id {0}.",
                symbolId);
            // The mode is read before the data is built, but a mode other than Oco or Oso is
            // rejected only after building, in the switch below.
            OrderMode orderMode = _orderPropertiesManager.GetPreferredOrderMode(symbolId);
            // Only Bid maps to Buy; every other domain side, Ask included, becomes Sell.
            OrderSide tradingOrderSide = orderSide == DomainOrderSide.Bid ? OrderSide.Buy : OrderSide.Sell;
            OrderPlacementData orderPlacementData = getOrderPlacementData(symbolId, tradingOrderSide, orderPlacementAction);
            ExceptionUtility.VerifyNotNull(
                orderPlacementData,
                "[OrderPlacementManager.PlaceOrder] Failed to calculate order placement data for symbol with id {0}.",
                symbolId);
            // The provider gets exactly one affected position: the current quantity of this
            // symbol's position.
            IEnumerable<PositionQuantityData> positionsAffectedToConsider = new List<PositionQuantityData>
            {
                positionOutput.GetQuantity()
            };
            // Only an OrdPosTrkException from the provider is wrapped here with symbol, side and
            // action. Exceptions from the checks and from building the data are thrown before this
            // block and pass through unchanged.
            try
            {
                switch (orderMode)
                {
                    // Oco sends a single order and Oso sends a bracket order; both receive the
                    // same data and position list.
                    case OrderMode.Oco:
                        _orderManagementProvider.PlaceOrder(
                            orderPlacementData,
                            positionsAffectedToConsider);
                        break;
                    case OrderMode.Oso:
                        _orderManagementProvider.PlaceBracketOrder(
                            orderPlacementData,
                            positionsAffectedToConsider);
                        break;
                    default:
                        throw ExceptionUtility.CreateAndLog(
                            componentType: nameof(OrderPlacementManager),
                            methodName: nameof(PlaceOrder),
                            message: "Invalid order mode {0} for symbol with id {1}.",
                            orderMode, symbolId);
                }
            }
            catch (OrdPosTrkException e)
            {
                throw ExceptionUtility.CreateAndLog(inner: e,
                    componentType: nameof(OrderPlacementManager),
                    methodName: nameof(PlaceOrder),
                    message: "Failed to place order for symbol with id {0}, orderSide {1}, action {2}.",
                    symbolId,
                    orderSide,
                    orderPlacementAction);
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Reads every input first, then validates in a fixed order: parameters known, price
        /// present unless Market, fit-mode price present, size non-zero. Only after those checks is
        /// the concrete type chosen.
        /// </summary>
        private OrderPlacementData getOrderPlacementData(
            SymbolId symbolId,
            OrderSide orderSide,
            OrderPlacementAction orderPlacementAction)
        {
            SymbolSpecification symbolSpecification = _symbolManager.GetSymbolSpecification(symbolId);
            string originalInstrumentFullSymbol = symbolSpecification.FullSymbol;
            AccountId accountId = _tradingStateManager.GetTradingAccountId();
            // A fresh id is made on every call, in the "D" format: 32 hex digits in hyphenated
            // groups, 36 characters. Repeating the same action on the same symbol therefore yields
            // a distinct order id.
            string orderId = Guid.NewGuid().ToString("D");
            // Because getOutputPrice runs before getOrderParameters, an unknown action is rejected
            // here first.
            double? outputPrice = getOutputPrice(symbolId, orderPlacementAction);
            OrderParameters orderParameters = getOrderParameters(symbolId, orderPlacementAction);
            // Only the total size is taken here; the iceberg visible part is read separately in
            // the Limit case.
            decimal orderSize = _orderSizeManager.GetOrderSizeData(symbolId).OrderSize;
            OrderDuration orderDuration = getOrderDuration(symbolId, orderPlacementAction);
            OrderSpeculationType orderSpeculationType = _orderPropertiesManager.GetPreferredOrderSpeculationType(symbolId);
            OrderFillEffect orderFillEffect = _orderPropertiesManager.GetPreferredOrderFillEffect(symbolId);
            ExtendedOrderSide extendedOrderSide = _orderPropertiesManager.GetExtendedOrderSide(symbolId);

            // A default locate id is only looked up for a Sell whose extended side is SellShort.
            // In every other case it is the empty string. It is the locate id the order carries;
            // the board places no algo orders, so their strategy is empty.
            string defaultLocateId = orderSide == OrderSide.Sell && extendedOrderSide == ExtendedOrderSide.SellShort ?
                _orderPropertiesManager.GetDefaultLocateID(symbolId) :
                string.Empty;

            // An Unknown type can come only from the preferred limit or stop parameters, since the
            // fixed actions set a concrete type.
            ExceptionUtility.Verify(
                orderParameters.OrderType != OrderType.Unknown,
                "Failed to determine order parameters for symbol with id {0}.",
                symbolId);
            // A Market order may lack a price, but every other type needs one. For example,
            // LimitAtPrice fails here when GetCustomPrice returns null.
            ExceptionUtility.Verify(
                orderParameters.OrderType == OrderType.Market || outputPrice.HasValue,
                "Failed to determine price for symbol with id {0}.",
                symbolId);
            // Market orders carry NaN as their price. Every other type uses the output price, so
            // AtBidPrice with a best bid of 1.1050 gives 1.1050.
            double orderPrice = orderParameters.OrderType != OrderType.Market ?
                outputPrice.Value :
                double.NaN;
            // Outside fit mode this always has a value, NaN for Market included; only fit-mode
            // adaptation can make it null.
            double? adaptedOutputPrice = new double?(orderPrice);
            // In fit mode the parameters and price are replaced before the type switch, so the
            // switch sees the adapted type; a Stop, for instance, arrives as a Limit.
            if (_ordPosTrkUtility.IsFitModeRequired(symbolSpecification.FullSymbol, accountId))
            {
                adaptOrderParametersForFitInstrument(symbolId, orderPrice, orderSide, ref adaptedOutputPrice, ref orderParameters);
                ExceptionUtility.Verify(
                    adaptedOutputPrice.HasValue,
                    "Failed to determine adapted order price for symbol with id {0}.",
                    symbolId);
            }
            // There is a value here, since it was either left unchanged or confirmed by the Verify
            // above. It differs from orderPrice only for fit-mode Market orders, where it holds
            // the best ask or bid instead of NaN.
            double price = adaptedOutputPrice.Value;
            // Only an exact zero is rejected; the size is otherwise passed on as the size manager
            // returned it.
            ExceptionUtility.Verify(
                orderSize != decimal.Zero,
                "Invalid order size for symbol with id {0}.",
                symbolId);

            // Fit mode turns Market, Stop and StopLimit into Limit and clears all execute
            // instructions. As a result, the trailing, Stop and StopLimit branches are reached
            // only outside fit mode, where price equals orderPrice.
            switch (orderParameters.OrderType)
            {
                case OrderType.Market:
                    // No price is passed for a Market order; orderPrice is NaN on this path
                    // anyway.
                    return new MarketOrderPlacementData(
                        orderId,
                        orderSide,
                        originalInstrumentFullSymbol,
                        accountId,
                        orderSize,
                        OrderPlacementInterfaceId.Unknown,
                        orderDuration,
                        orderParameters.ExecuteInstructions,
                        orderParameters.AggressiveFlag,
                        algoStrategy: string.Empty,
                        orderSpeculationType: orderSpeculationType,
                        orderFillEffect: orderFillEffect,
                        extendedOrderSide: extendedOrderSide,
                        orderLocateId: defaultLocateId);
                case OrderType.Limit:
                    // The visible size follows the fill policy, not the NativeIceberg instruction,
                    // and is zero when the policy is not a native iceberg; both limit variants
                    // receive it.
                    decimal icebergVisibleOrderSize = getIcebergVisibleOrderSize(symbolId);
                    // A trailing limit is built only when the parameters carry NativeTrailing. Of
                    // all the actions, only the preferred limit or stop parameters can carry that
                    // flag.
                    if (EnumUtil.Contains(orderParameters.ExecuteInstructions, ExecuteInstructions.NativeTrailing))
                    {
                        // The peg decides which market price the trailing offset is measured from:
                        // bid, ask or last trade.
                        TrailingPeg trailingPeg = _ordPosTrkUtility.GetTrailingPeg(
                            originalInstrumentFullSymbol,
                            accountId,
                            orderSide);
                        double? bestPrice = getBestPrice(symbolId, trailingPeg);
                        ExceptionUtility.Verify(
                            bestPrice.HasValue,
                            "Failed to determine best price for order type {0} and symbol with id {1}.",
                            OrderType.Limit,
                            symbolId);
                        // The offset comes from the order price and the peg price, for example a
                        // Buy at 1.1040 pegged to a bid of 1.1050; the utility decides the sign
                        // and units.
                        double trailingLimitOffset = _ordPosTrkUtility.CalculateTrailingLimitOffset(
                            orderPrice,
                            bestPrice.Value,
                            orderSide);
                        // Both price and orderPrice are passed; on this path they are equal.
                        return new TrailingLimitOrderPlacementData(
                            orderId,
                            orderSide,
                            originalInstrumentFullSymbol,
                            accountId,
                            orderSize,
                            icebergVisibleOrderSize,
                            price,
                            orderPrice,
                            trailingPeg,
                            trailingLimitOffset,
                            OrderPlacementInterfaceId.Unknown,
                            orderDuration,
                            orderParameters.ExecuteInstructions,
                            orderParameters.AggressiveFlag,
                            algoStrategy: string.Empty,
                            orderSpeculationType: orderSpeculationType,
                            orderFillEffect: orderFillEffect,
                            extendedOrderSide: extendedOrderSide,
                            orderLocateId: defaultLocateId);
                    }
                    // Reached by AtBidPrice, AtAskPrice, non-trailing limit actions, and every
                    // fit-mode order that is not rejected.
                    return new LimitOrderPlacementData(
                        orderId,
                        orderSide,
                        originalInstrumentFullSymbol,
                        accountId,
                        orderSize,
                        icebergVisibleOrderSize,
                        price,
                        OrderPlacementInterfaceId.Unknown,
                        orderDuration,
                        orderParameters.ExecuteInstructions,
                        orderParameters.AggressiveFlag,
                        algoStrategy: string.Empty,
                        orderSpeculationType: orderSpeculationType,
                        orderFillEffect: orderFillEffect,
                        extendedOrderSide: extendedOrderSide,
                        orderLocateId: defaultLocateId);
                // Reached only outside fit mode. The type comes from ExactlyStopAtPrice or from
                // preferred parameters, and the price here is always the custom price.
                case OrderType.Stop:
                    if (EnumUtil.Contains(orderParameters.ExecuteInstructions, ExecuteInstructions.NativeTrailing))
                    {
                        // Unlike the limit case, the reference price is chosen by side rather than
                        // by a peg.
                        double? bestPrice = getBestPrice(symbolId, orderSide);
                        ExceptionUtility.Verify(
                            bestPrice.HasValue,
                            "Failed to determine best price for order type {0} and symbol with id {1}.",
                            OrderType.Stop,
                            symbolId);
                        double trailingStopOffset = _ordPosTrkUtility.CalculateTrailingStopOffset(
                            orderPrice,
                            bestPrice.Value,
                            orderSide);
                        // orderPrice fills both price slots, since no adapted price exists outside
                        // fit mode.
                        return new TrailingStopOrderPlacementData(
                            orderId,
                            orderSide,
                            originalInstrumentFullSymbol,
                            accountId,
                            orderSize,
                            orderPrice,
                            orderPrice,
                            trailingStopOffset,
                            OrderPlacementInterfaceId.Unknown,
                            orderDuration,
                            orderParameters.ExecuteInstructions,
                            orderParameters.AggressiveFlag,
                            algoStrategy: string.Empty,
                            orderSpeculationType: orderSpeculationType,
                            orderFillEffect: orderFillEffect,
                            extendedOrderSide: extendedOrderSide,
                            orderLocateId: defaultLocateId);
                    }
                    // The stop price is the order price, which for every action that can yield a
                    // Stop is the custom price.
                    return new StopOrderPlacementData(
                        orderId,
                        orderSide,
                        originalInstrumentFullSymbol,
                        accountId,
                        orderSize,
                        orderPrice,
                        OrderPlacementInterfaceId.Unknown,
                        orderDuration,
                        orderParameters.ExecuteInstructions,
                        orderParameters.AggressiveFlag,
                        algoStrategy: string.Empty,
                        orderSpeculationType: orderSpeculationType,
                        orderFillEffect: orderFillEffect,
                        extendedOrderSide: extendedOrderSide,
                        orderLocateId: defaultLocateId);
                // The limit price sits a configured number of ticks from the custom price. That
                // number comes from the account's trading preferences, keyed by
                // TradingPreferenceSymbol rather than FullSymbol.
                case OrderType.StopLimit:
                    string tradingPreferenceSymbol = symbolSpecification.TradingPreferenceSymbol;
                    int tickOffset = _tradingPreferencesProvider.GetContractAccountTradingPreferences(
                        tradingPreferenceSymbol,
                        accountId)
                        .TickOffset;
                    // The sign flips for Sell: a TickOffset of 3 gives a distance of 3 for Buy and
                    // -3 for Sell.
                    tickOffset = orderSide == OrderSide.Sell ? -tickOffset : tickOffset;
                    // The limit is measured from the custom price in a fresh price output, not
                    // from orderPrice, although for these actions both come from GetCustomPrice.
                    double? limitPrice = _priceOutputManager.GetPriceOutput(symbolId).GetPriceAtDistanceFromCustom(tickOffset);
                    ExceptionUtility.Verify(
                        limitPrice.HasValue,
                        "Failed to determine stop limit price for symbol with id {0}.",
                        symbolId);
                    // Stop and limit prices are each passed twice, with one stop offset computed
                    // the same way as in the Stop case.
                    if (EnumUtil.Contains(orderParameters.ExecuteInstructions, ExecuteInstructions.NativeTrailing))
                    {
                        double? bestPrice = getBestPrice(symbolId, orderSide);
                        ExceptionUtility.Verify(
                            bestPrice.HasValue,
                            "Failed to determine best price for order type {0} and symbol with id {1}.",
                            OrderType.StopLimit,
                            symbolId);
                        double trailingStopOffset = _ordPosTrkUtility.CalculateTrailingStopOffset(
                            orderPrice,
                            bestPrice.Value,
                            orderSide);
                        return new TrailingStopLimitOrderPlacementData(
                            orderId,
                            orderSide,
                            originalInstrumentFullSymbol,
                            accountId,
                            orderSize,
                            orderPrice,
                            limitPrice.Value,
                            orderPrice,
                            limitPrice.Value,
                            trailingStopOffset,
                            OrderPlacementInterfaceId.Unknown,
                            orderDuration,
                            orderParameters.ExecuteInstructions,
                            orderParameters.AggressiveFlag,
                            algoStrategy: string.Empty,
                            orderSpeculationType: orderSpeculationType,
                            orderFillEffect: orderFillEffect,
                            extendedOrderSide: extendedOrderSide,
                            orderLocateId: defaultLocateId);
                    }
                    return new StopLimitOrderPlacementData(
                        orderId,
                        orderSide,
                        originalInstrumentFullSymbol,
                        accountId,
                        orderSize,
                        orderPrice,
                        limitPrice.Value,
                        OrderPlacementInterfaceId.Unknown,
                        orderDuration,
                        orderParameters.ExecuteInstructions,
                        orderParameters.AggressiveFlag,
                        algoStrategy: string.Empty,
                        orderSpeculationType: orderSpeculationType,
                        orderFillEffect: orderFillEffect,
                        extendedOrderSide: extendedOrderSide,
                        orderLocateId: defaultLocateId);
                // Unknown is already rejected above, so this branch catches any other type value
                // that the preferred parameters might return.
                default:
                    throw ExceptionUtility.CreateAndLog(
                        nameof(OrderPlacementManager),
                        nameof(getOrderPlacementData),
                        "Invalid order type {0} for symbol with id {1}.",
                        orderParameters.OrderType,
                        symbolId);
            }
        }

        /// <summary>
        /// Picks the price implied by the action, where null means no price. A null result makes
        /// getOrderPlacementData throw unless the order type is Market. The market data is read
        /// even for Market, which returns null without using it.
        /// </summary>
        private double? getOutputPrice(SymbolId symbolId, OrderPlacementAction orderPlacementAction)
        {
            PriceOutput priceOutput = _priceOutputManager.GetPriceOutput(symbolId);
            MarketData marketData = priceOutput.GetMarketData();
            switch (orderPlacementAction)
            {
                case OrderPlacementAction.Market:
                    return null;
                case OrderPlacementAction.AtBidPrice:
                    return marketData.GetBestPrice(PriceType.Bid);
                case OrderPlacementAction.AtAskPrice:
                    return marketData.GetBestPrice(PriceType.Ask);
                // Every typed-price action, whether limit or stop, preferred or exact, reads the
                // custom price the board holds for the symbol.
                case OrderPlacementAction.LimitAtPrice:
                case OrderPlacementAction.LimitAtPriceGtc:
                case OrderPlacementAction.LimitAtPriceDay:
                case OrderPlacementAction.StopAtPrice:
                case OrderPlacementAction.StopAtPriceGtc:
                case OrderPlacementAction.StopAtPriceDay:
                case OrderPlacementAction.ExactlyStopAtPrice:
                case OrderPlacementAction.ExactlyStopLimitAtPrice:
                    return priceOutput.GetCustomPrice();
                default:
                    throw ExceptionUtility.CreateAndLog(
                        componentType: nameof(OrderPlacementManager),
                        methodName: nameof(getOutputPrice),
                        message: "Invalid action {0} for symbol with id {1}.",
                        orderPlacementAction,
                        symbolId);
            }
        }

        /// <summary>
        /// Maps the action to an order type, execute instructions, generic order id and aggressive
        /// flag; an unknown action throws.
        /// </summary>
        private OrderParameters getOrderParameters(SymbolId symbolId, OrderPlacementAction orderPlacementAction)
        {
            switch (orderPlacementAction)
            {
                case OrderPlacementAction.Market:
                    return new OrderParameters(OrderType.Market);
                // Clicking at the bid or ask always gives a Limit. Its only possible instruction
                // is NativeIceberg, set when the fill policy is a native iceberg.
                case OrderPlacementAction.AtBidPrice:
                case OrderPlacementAction.AtAskPrice:
                    OrderDurationAndFillPolicy durationAndFillPolicy
                        = _orderPropertiesManager.GetPreferredOrderDurationAndFillPolicy(symbolId);
                    ExecuteInstructions executeInstructions1
                        = durationAndFillPolicy.IsNativeIceberg ?
                            ExecuteInstructions.NativeIceberg : ExecuteInstructions.None;
                    return new OrderParameters(OrderType.Limit, executeInstructions1);
                // The preferred limit parameters keep their type, id and aggressive flag.
                // NativeIceberg is adjusted through EnumUtil.SetFlag using the fill policy's
                // IsNativeIceberg.
                case OrderPlacementAction.LimitAtPrice:
                    OrderParameters preferredLimitOrderParameters
                        = _orderPropertiesManager.GetPreferredLimitOrderParameters(symbolId);
                    OrderDurationAndFillPolicy fillPolicy
                        = _orderPropertiesManager.GetPreferredOrderDurationAndFillPolicy(symbolId);
                    ExecuteInstructions executeInstructions
                        = EnumUtil.SetFlag(
                            preferredLimitOrderParameters.ExecuteInstructions,
                            ExecuteInstructions.NativeIceberg,
                            fillPolicy.IsNativeIceberg);
                    return new OrderParameters(
                        preferredLimitOrderParameters.OrderType,
                        executeInstructions,
                        preferredLimitOrderParameters.GenericOrderId,
                        preferredLimitOrderParameters.AggressiveFlag);
                // The Gtc and Day variants build identical parameters and differ only in the
                // duration from getOrderDuration. NativeIceberg is masked off, so NativeIceberg |
                // NativeTrailing becomes NativeTrailing.
                case OrderPlacementAction.LimitAtPriceGtc:
                    OrderParameters limitOrderGtcParameters
                        = _orderPropertiesManager.GetPreferredLimitOrderParameters(symbolId);
                    return new OrderParameters(
                        limitOrderGtcParameters.OrderType,
                        limitOrderGtcParameters.ExecuteInstructions &
                            ~ExecuteInstructions.NativeIceberg,
                        limitOrderGtcParameters.GenericOrderId,
                        limitOrderGtcParameters.AggressiveFlag);
                case OrderPlacementAction.LimitAtPriceDay:
                    OrderParameters limitOrderDayParameters
                        = _orderPropertiesManager.GetPreferredLimitOrderParameters(symbolId);
                    return new OrderParameters(
                        limitOrderDayParameters.OrderType,
                        limitOrderDayParameters.ExecuteInstructions &
                            ~ExecuteInstructions.NativeIceberg,
                        limitOrderDayParameters.GenericOrderId,
                        limitOrderDayParameters.AggressiveFlag);
                // The preferred stop parameters pass through unchanged, NativeIceberg included,
                // unlike the Gtc and Day stop variants below.
                case OrderPlacementAction.StopAtPrice:
                    return _orderPropertiesManager.GetPreferredStopOrderParameters(symbolId);
                case OrderPlacementAction.StopAtPriceGtc:
                    OrderParameters preferredStopOrderParametersGtc
                        = _orderPropertiesManager.GetPreferredStopOrderParameters(symbolId);
                    return new OrderParameters(
                        preferredStopOrderParametersGtc.OrderType,
                        preferredStopOrderParametersGtc.ExecuteInstructions &
                            ~ExecuteInstructions.NativeIceberg,
                        preferredStopOrderParametersGtc.GenericOrderId,
                        preferredStopOrderParametersGtc.AggressiveFlag);
                case OrderPlacementAction.StopAtPriceDay:
                    OrderParameters preferredStopOrderParametersDay
                        = _orderPropertiesManager.GetPreferredStopOrderParameters(symbolId);
                    return new OrderParameters(
                        preferredStopOrderParametersDay.OrderType,
                        preferredStopOrderParametersDay.ExecuteInstructions &
                            ~ExecuteInstructions.NativeIceberg,
                        preferredStopOrderParametersDay.GenericOrderId,
                        preferredStopOrderParametersDay.AggressiveFlag);
                // Exact actions ignore preferences and give a plain type, with the constructor's
                // defaults for the other parameters.
                case OrderPlacementAction.ExactlyStopAtPrice:
                    return new OrderParameters(OrderType.Stop);
                case OrderPlacementAction.ExactlyStopLimitAtPrice:
                    return new OrderParameters(OrderType.StopLimit);
                default:
                    throw ExceptionUtility.CreateAndLog(
                        nameof(OrderPlacementManager),
                        nameof(getOrderParameters),
                        "Invalid order placement action {0} for symbol with id {1}.",
                        orderPlacementAction,
                        symbolId);
            }
        }

        /// <summary>
        /// Returns zero when the fill policy is not a native iceberg. Otherwise it returns the
        /// visible portion from a second read of the size manager, not from the size read in
        /// getOrderPlacementData.
        /// </summary>
        private decimal getIcebergVisibleOrderSize(SymbolId symbolId)
        {
            bool isNativeIceberg = _orderPropertiesManager.GetPreferredOrderDurationAndFillPolicy(symbolId).IsNativeIceberg;
            if (!isNativeIceberg)
            {
                return decimal.Zero;
            }
            OrderSizeData orderSizeData = _orderSizeManager.GetOrderSizeData(symbolId);
            return orderSizeData.IcebergVisibleOrderSize;
        }

        /// <summary>
        /// Only the Gtc and Day actions fix the duration. Every other known action uses the
        /// preferred duration, and an unknown action throws.
        /// </summary>
        private OrderDuration getOrderDuration(SymbolId symbolId, OrderPlacementAction orderPlacementAction)
        {
            switch (orderPlacementAction)
            {
                case OrderPlacementAction.LimitAtPriceGtc:
                    return OrderDuration.DurationGTC;
                case OrderPlacementAction.LimitAtPriceDay:
                    return OrderDuration.DURATIONDAY;
                case OrderPlacementAction.StopAtPriceGtc:
                    return OrderDuration.DurationGTC;
                case OrderPlacementAction.StopAtPriceDay:
                    return OrderDuration.DURATIONDAY;
                case OrderPlacementAction.Market:
                case OrderPlacementAction.AtBidPrice:
                case OrderPlacementAction.AtAskPrice:
                case OrderPlacementAction.LimitAtPrice:
                case OrderPlacementAction.StopAtPrice:
                case OrderPlacementAction.ExactlyStopAtPrice:
                case OrderPlacementAction.ExactlyStopLimitAtPrice:
                    return _orderPropertiesManager.GetPreferredOrderDurationAndFillPolicy(symbolId).Duration;
                default:
                    throw ExceptionUtility.CreateAndLog(
                        componentType: nameof(OrderPlacementManager),
                        methodName: nameof(getOrderDuration),
                        message: "Invalid action {0} for symbol with id {1}.",
                        orderPlacementAction,
                        symbolId);
            }
        }

        /// <summary>
        /// For fit instruments, rewrites the order into a Limit with no execute instructions and a
        /// computed aggressive flag, keeping the generic order id. It changes the price only for
        /// Market orders.
        /// </summary>
        private void adaptOrderParametersForFitInstrument(
            SymbolId symbolId,
            double orderPrice,
            OrderSide orderSide,
            ref double? adaptedOutputPrice,
            ref OrderParameters orderParameters)
        {
            MarketData marketData = _priceOutputManager.GetPriceOutput(symbolId).GetMarketData();
            // A Market order gets a price here: the best ask for Buy or the best bid for Sell. For
            // example, a Buy with an ask of 1.1052 becomes a Limit at 1.1052. If GetBestPrice
            // returns null, the caller's Verify throws.
            if (orderParameters.OrderType == OrderType.Market)
            {
                adaptedOutputPrice = orderSide == OrderSide.Buy ?
                    marketData.GetBestPrice(PriceType.Ask) :
                    marketData.GetBestPrice(PriceType.Bid);
            }
            // The flag is computed from the incoming orderPrice against the best bid, best ask and
            // last trade or settlement, not from the adapted price.
            AggressiveFlag aggressiveFlag = _ordPosTrkUtility.GetAggressiveFlag(
                orderPrice,
                marketData.GetBestPrice(PriceType.Bid),
                marketData.GetBestPrice(PriceType.Ask),
                marketData.GetLastTradeOrSettlement(),
                orderSide);
            OrderType orderType = orderParameters.OrderType;
            // Limit and any other type pass through, while Market, Stop and StopLimit become
            // Limit. For example, a Buy Stop at 1.1060 becomes a Buy Limit at 1.1060.
            switch (orderType)
            {
                case OrderType.Market:
                case OrderType.Stop:
                case OrderType.StopLimit:
                    orderType = OrderType.Limit;
                    break;
            }
            // Clearing the instructions drops NativeTrailing and NativeIceberg, so the caller
            // builds a plain LimitOrderPlacementData.
            orderParameters = new OrderParameters(
                orderType,
                ExecuteInstructions.None,
                orderParameters.GenericOrderId,
                aggressiveFlag);
        }

        /// <summary>
        /// Gives the reference price for a trailing limit by peg, with LastTrade read through
        /// GetLastTradeOrSettlement; any other peg throws.
        /// </summary>
        private double? getBestPrice(SymbolId symbolId, TrailingPeg trailingPeg)
        {
            MarketData marketData = _priceOutputManager.GetPriceOutput(symbolId).GetMarketData();
            switch (trailingPeg)
            {
                case TrailingPeg.Bid:
                    return marketData.GetBestPrice(PriceType.Bid);
                case TrailingPeg.Ask:
                    return marketData.GetBestPrice(PriceType.Ask);
                case TrailingPeg.LastTrade:
                    return marketData.GetLastTradeOrSettlement();
                default:
                    throw ExceptionUtility.CreateAndLog(
                        componentType: nameof(OrderPlacementManager),
                        methodName: "getBestPrice(TrailingPeg)",
                        message: "Invalid trailing peg {0} for symbol with id {1}.",
                        trailingPeg,
                        symbolId);
            }
        }

        /// <summary>
        /// Gives the reference price for trailing stops by side: Buy reads the best bid and Sell
        /// the best ask; any other side throws.
        /// </summary>
        private double? getBestPrice(SymbolId symbolId, OrderSide orderSide)
        {
            MarketData marketData = _priceOutputManager.GetPriceOutput(symbolId).GetMarketData();
            switch (orderSide)
            {
                case OrderSide.Buy:
                    return marketData.GetBestPrice(PriceType.Bid);
                case OrderSide.Sell:
                    return marketData.GetBestPrice(PriceType.Ask);
                default:
                    throw ExceptionUtility.CreateAndLog(
                        componentType: nameof(OrderPlacementManager),
                        methodName: "getBestPrice(OrderSide)",
                        message: "Invalid order side {0} for symbol with id {1}.",
                        orderSide,
                        symbolId);
            }
        }
        #endregion
    }
}
