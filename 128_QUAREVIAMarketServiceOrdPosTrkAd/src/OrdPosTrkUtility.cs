/*
 * Wraps an order-utility component made by the host's component factory and answers order
 * questions for the adapter: whether an order can be modified, cancelled or is final, whether a
 * contract or order setup is allowed for an account, and price, offset and size calculations. Most
 * methods take the same path: the adapter's IOrderState is cast to its concrete OrderState, its
 * OmOrderStatus is reinterpreted through object as the component library's interface, the
 * component is called, and any enum result is mapped back through OrdPosTrkUtil.Convert. A failure
 * inside those try blocks is rethrown as the exception built by OrdPosTrkUtil.CreateException,
 * with the method name in the message. The constructor fills the two readonly fields the
 * delegating methods depend on, while IsFinalState and GetAvailableOrderFillEffectValues are
 * worked out locally without the component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ComponentsFactoryContract;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Domain.Data;
using DotNetComponentsLib;
using ORILib;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;
using IAccountProvider = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.IAccountProvider;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    /// <summary>
    /// Both instance fields are readonly and set once in the constructor, so one instance can be
    /// reused for any number of orders and accounts.
    /// </summary>
    internal sealed class OrdPosTrkUtility : IOrdPosTrkUtility
    {
        /// <summary>
        /// The factory result goes through EnsureValueNotNull with a failure message, while
        /// _omFactory is taken from the accessor without such a check; it is needed only by
        /// DoesOrderMatchFilter.
        /// </summary>
        public OrdPosTrkUtility(IOptProviderAccessor accessor, IComponentsFactory componentsFactory)
        {
            try
            {
                QUAREVIAUtils.VerifyArgumentNotNull(accessor, "accessor");
                QUAREVIAUtils.VerifyArgumentNotNull(componentsFactory, "componentsFactory");
                _ordPosTrkUtils = QUAREVIAUtils.EnsureValueNotNull(
                    componentsFactory.CreateComponent<IOrdPosTrkUtils>(), "ordPosTrkUtility component creation failed.");
                _omFactory = accessor.GetProvider<IOMFactory>();
            }
            catch (Exception e)
            {
                // Any failure, including the argument checks, reaches the caller as the wrapped
                // exception, with the original exception passed as its first argument.
                throw OrdPosTrkUtil.CreateException(e, "Cannot create OrdPosTrkUtility.");
            }
        }

        /// <summary>
        /// Merges the two orders' transaction lists in the component and stores the merged
        /// container on the destination's OmOrderStatus; the source's list is read but not
        /// reassigned. Both orders must be concrete OrderState objects with a non-null
        /// OmOrderStatus.
        /// </summary>
        public void MergeTransactions(IOrderState source, IOrderState destination)
        {
            try
            {
                var sourceState = QUAREVIAUtils.EnsureValueNotNull((OrderState) source, "source");
                var destinationState = QUAREVIAUtils.EnsureValueNotNull((OrderState) destination, "destination");
                var sourceOmStatus = sourceState.OmOrderStatus;
                var destinationOmStatus = destinationState.OmOrderStatus;
                QUAREVIAUtils.VerifyNotNull(sourceOmStatus, "sourceOmStatus");
                QUAREVIAUtils.VerifyNotNull(destinationOmStatus, "destinationOmStatus");
                var sourceTransactions = sourceOmStatus.transactionList;
                var destinationTransactions = destinationOmStatus.transactionList;
                // The order status types its containers with ORILib interfaces and the component
                // with DotNetComponentsLib ones, so each is cast through object; the cast succeeds
                // only if the runtime object implements the target interface, otherwise an
                // InvalidCastException is wrapped below.
                var result = _ordPosTrkUtils.MergeTransactions(
                    (DotNetComponentsLib.IOMOrderTransactionSortedContainer) (object) sourceTransactions,
                    (DotNetComponentsLib.IOMOrderTransactionSortedContainer) (object) destinationTransactions);
                QUAREVIAUtils.VerifyNotNull(result, "There is no resulted transactions list.");
                // The destination's list is replaced only after the result passes the null check,
                // so a merge that throws or returns null leaves the old list in place.
                destinationOmStatus.transactionList = (ORILib.IOMOrderTransactionSortedContainer) (object) result;
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.MergeTransactions] Exception occurred.");
            }
        }

        /// <summary>
        /// The old stop and limit pair and the new stop go straight to the component, which
        /// computes the new limit for the contract; no local checks are made on the prices.
        /// </summary>
        public double CalculateLimitPrice(string contract, double oldStopPrice, double oldLimitPrice, double newStopPrice)
        {
            try
            {
                return _ordPosTrkUtils.CalculateLimitPrice(contract, oldStopPrice, oldLimitPrice, newStopPrice);
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e, "[OrdPosTrkUtility.CalculateLimitPrice] Exception occurred.");
            }
        }

        public bool IsOrderMostRecent(IOrderState newOrder, IOrderState knownOrder)
        {
            try
            {
                var newOrderState = QUAREVIAUtils.EnsureValueNotNull((OrderState) newOrder, "newOrder");
                var knownOrderState = QUAREVIAUtils.EnsureValueNotNull((OrderState) knownOrder, "knownOrder");
                // A known order with status InvalidOrder is always superseded: true is returned
                // without consulting the component, whatever the new order holds.
                if (knownOrder.Status == OrderStatus.InvalidOrder)
                    return true;

                // Otherwise the component decides from the two OmOrderStatus objects; unlike the
                // convert helper, this path does not check them for null.
                return _ordPosTrkUtils.IsOrderMostRecent(
                    (DotNetComponentsLib.IOMOrderStatus) (object) newOrderState.OmOrderStatus,
                    (DotNetComponentsLib.IOMOrderStatus) (object) knownOrderState.OmOrderStatus);
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.IsOrderMostRecent] Exception occurred.");
            }
        }

        public bool DoesOrderMatchStatusFilter(IOrderState order, OrderStatusFilter orderStatusFilter)
        {
            try
            {
                var orderState = QUAREVIAUtils.EnsureValueNotNull((OrderState) order, "order");
                // The adapter's filter is translated into the component's filter type before the
                // component compares it with the order's status.
                var omStatFilter = OrdPosTrkUtil.Convert(orderStatusFilter);

                return _ordPosTrkUtils.DoesOrderMatchStatFilter(
                    (DotNetComponentsLib.IOMOrderStatus) (object) orderState.OmOrderStatus, omStatFilter);
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.DoesOrderMatchStatusFilter] Exception occurred.");
            }
        }

        /// <summary>
        /// Builds a query-orders filter from the filter data, the account provider and the
        /// enablements provider, then asks the component whether the order passes it. The account
        /// provider must be the concrete AccountProvider type, and astiEnablementsProvider is
        /// handed on without a null check here.
        /// </summary>
        public bool DoesOrderMatchFilter(IAccountProvider accountProvider, IAstiEnablementsProvider astiEnablementsProvider, IOrderState order,
            OrderFilterData orderFilterData
        )
        {
            try
            {
                QUAREVIAUtils.VerifyArgumentNotNull(accountProvider, "accountProvider");
                QUAREVIAUtils.VerifyArgumentNotNull(orderFilterData, "orderFilterData");
                var orderState = QUAREVIAUtils.EnsureValueNotNull((OrderState) order, "order");
                var gatewayAccountProvider = QUAREVIAUtils.EnsureValueNotNull((AccountProvider) accountProvider, "accountProvider");
                // A new filter is built on every call from _omFactory, so checking many orders
                // against the same filter data rebuilds it each time.
                var queryOrdersFilter = OrdPosTrkUtil.CreateQueryOrdersFilter(_omFactory, gatewayAccountProvider, astiEnablementsProvider, orderFilterData);
                return _ordPosTrkUtils.DoesOrderMatchFilter(
                    (DotNetComponentsLib.IOMOrderStatus) (object) orderState.OmOrderStatus,
                    (DotNetComponentsLib.IOMQueryOrdersFilter) (object) queryOrdersFilter);
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.DoesOrderMatchFilter] Exception occurred.");
            }
        }

        public bool IsLimitOrderAction(string contract, AccountId accountId, bool isBuySide, double? price,
            double? lastTradePrice, double? settlementPrice,
            double? bestBid, double? bestAsk)
        {
            try
            {
                // The last trade takes priority over the settlement price: with lastTradePrice
                // null and settlementPrice 101.5 the component receives 101.5, and with both null
                // it receives INVALID_PRICE.
                var theoClosePrice = lastTradePrice ?? settlementPrice;

                // The account reaches the component only as its GatewayAccountId, and any missing
                // price, bid or ask is sent as INVALID_PRICE.
                return _ordPosTrkUtils.IsLimitOrderAction(
                    contract, accountId.GatewayAccountId, isBuySide,
                    getValidPrice(price), getValidPrice(theoClosePrice), getValidPrice(bestBid),
                    getValidPrice(bestAsk));
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.IsLimitOrderAction] Exception occurred.");
            }
        }

        /// <summary>
        /// Needs no component call: any IOrderState can be the source, but the destination must be
        /// a concrete OrderState because ModificationData is set on that type.
        /// </summary>
        public void CopyModificationData(IOrderState source, IOrderState destination)
        {
            try
            {
                QUAREVIAUtils.VerifyArgumentNotNull(source, "source");
                QUAREVIAUtils.VerifyArgumentNotNull(destination, "destination");
                ((OrderState) destination).ModificationData = source.ModificationData;
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.CopyModificationData] Cannot copy modification data.");
            }
        }

        /// <summary>
        /// This and the following yes/no order checks share one shape: convert validates and
        /// unwraps the order's status, and the component answers from it alone.
        /// </summary>
        public bool CanOrderPriceBeModified(IOrderState order)
        {
            try
            {
                return _ordPosTrkUtils.IsPriceModificationAllowed(convert(order));
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.CanOrderPriceBeModified] Exception occurred.");
            }
        }

        public bool CanOrderBeModified(IOrderState order)
        {
            try
            {
                return _ordPosTrkUtils.CanOrderBeModified(convert(order));
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.CanOrderBeModified] Exception occurred.");
            }
        }

        public bool IsOrderHang(IOrderState order)
        {
            try
            {
                return _ordPosTrkUtils.IsOrderHang(convert(order));
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.IsOrderHang] Exception occurred.");
            }
        }

        public bool IsUdsOrder(IOrderState order)
        {
            try
            {
                return _ordPosTrkUtils.IsUDSOrder(convert(order));
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.IsUDSOrder] Exception occurred.");
            }
        }

        public bool IsSyntheticStrategyOrder(IOrderState order)
        {
            try
            {
                return _ordPosTrkUtils.IsSynthStrategyOrder(convert(order));
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.IsSynthStrategyOrder] Exception occurred.");
            }
        }

        public bool IsSyntheticStrategyLegOrder(IOrderState order)
        {
            try
            {
                return _ordPosTrkUtils.IsSynthStrategyLegOrder(convert(order));
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.IsSynthStrategyLegOrder] Exception occurred.");
            }
        }

        public bool CanOrderBeCancelled(IOrderState order)
        {
            try
            {
                return _ordPosTrkUtils.CanOrderBeCancelled(convert(order));
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.CanOrderBeCancelled] Exception occurred.");
            }
        }

        public bool IsContractTradable(string contract, AccountId accountId)
        {
            try
            {
                return _ordPosTrkUtils.IsContractTradable(contract, accountId.GatewayAccountId);
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.IsContractTradable] Exception occurred.");
            }
        }

        /// <summary>
        /// Lets the component adjust an intended order type, execute instructions and generic order
        /// id to what the contract and account support. The type goes out through
        /// OrdPosTrkUtil.Convert but comes back by a plain numeric cast, so the adapted type is
        /// right only where both enums give a type the same number.
        /// </summary>
        public void AdaptForContractAccount(string contract, AccountId accountId, OrderType orderType,
            ExecuteInstructions executeInstructions,
            int genericOrderId, out OrderType adaptedOrderType,
            out ExecuteInstructions adaptedExecuteInstructions, out int adaptedGenericOrderId)
        {
            try
            {
                DotNetComponentsLib.eOMOrderType aot;
                ulong absInstructions;

                // Execute instructions travel as a ulong value in both directions, and the adapted
                // generic id is written straight into the caller's out parameter.
                _ordPosTrkUtils.AdaptForContractAccount(contract, accountId.GatewayAccountId,
                    (DotNetComponentsLib.eOMOrderType) OrdPosTrkUtil.Convert(orderType), (ulong) executeInstructions,
                    genericOrderId, out aot, out absInstructions, out adaptedGenericOrderId);

                adaptedOrderType = (OrderType) aot;
                adaptedExecuteInstructions = (ExecuteInstructions) absInstructions;
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.AdaptForContractAccount] Exception occurred.");
            }
        }

        /// <summary>
        /// Decided locally from _workingOrderStatuses: any status outside that list counts as
        /// final, so Working gives false and InvalidOrder gives true. With no try block, a null
        /// orderState surfaces as a NullReferenceException, not the wrapped exception.
        /// </summary>
        public bool IsFinalState(IOrderState orderState)
        {
            return !_workingOrderStatuses.Contains(orderState.Status);
        }

        public CancelOrderInstruction GetCancelOrderInstruction(IOrderState order, bool invertCancellationInstruction)
        {
            try
            {
                // invertCancellationInstruction is passed to the component unchanged, and the
                // library's answer is mapped back to the adapter's CancelOrderInstruction.
                var value = _ordPosTrkUtils.GetCancelOrderInstruction(convert(order), invertCancellationInstruction);
                return OrdPosTrkUtil.Convert(value);
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.GetCancelOrderInstruction] Exception occurred.");
            }
        }

        public bool IsOrderAllowed(string contract, AccountId accountId, OrderParameters orderParameters)
        {
            try
            {
                // Only the order type and execute instructions are taken from orderParameters; the
                // instructions are passed as an int here, unlike the ulong in
                // AdaptForContractAccount.
                return _ordPosTrkUtils.IsOrderAllowed(contract, accountId.GatewayAccountId,
                    (DotNetComponentsLib.eOMOrderType) OrdPosTrkUtil.Convert(orderParameters.OrderType), (int) orderParameters.ExecuteInstructions);
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.IsOrderAllowed] Exception occurred.");
            }
        }

        public bool IsOrderSynthetic(string contract, AccountId accountId, OrderParameters orderParameters)
        {
            try
            {
                // Takes the same inputs as IsOrderAllowed but calls the component's
                // IsOrderSynthetic.
                return _ordPosTrkUtils.IsOrderSynthetic(contract, accountId.GatewayAccountId,
                    (DotNetComponentsLib.eOMOrderType) OrdPosTrkUtil.Convert(orderParameters.OrderType), (int) orderParameters.ExecuteInstructions);
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.IsOrderSynthetic] Exception occurred.");
            }
        }

        public bool IsDurationAndFillPolicyAllowedForOrder(string contract, AccountId accountId,
            OrderDurationAndFillPolicy orderDurationAndFillPolicy,
            OrderParameters orderParameters)
        {
            // The duration is converted in its own try block so that a conversion failure can
            // return false; only OrdPosTrkException is caught there, so other exception types
            // leave the method unwrapped.
            eOMDuration duration;
            try
            {
                duration = OrdPosTrkUtil.Convert(orderDurationAndFillPolicy.Duration);
            }
            catch (OrdPosTrkException)
            {
                // A duration that the order library has no value for is not allowed.
                return false;
            }

            try
            {
                // Of the duration and fill policy, only the converted duration and the native
                // iceberg flag reach the component.
                return _ordPosTrkUtils.IsDurationAndFillPolicyAllowedForOrder(
                    contract, accountId.GatewayAccountId,
                    duration,
                    orderDurationAndFillPolicy.IsNativeIceberg,
                    (DotNetComponentsLib.eOMOrderType) OrdPosTrkUtil.Convert(orderParameters.OrderType), (int) orderParameters.ExecuteInstructions);
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.IsDurationAndFillPolicyAllowedForOrder] Exception occurred.");
            }
        }

        public bool IsFitModeRequired(string contract, AccountId accountId)
        {
            try
            {
                return _ordPosTrkUtils.IsFITModeRequired(contract, accountId.GatewayAccountId);
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.IsFITModeRequired] Exception occurred.");
            }
        }

        public TrailingPeg GetTrailingPeg(string contract, AccountId accountId, OrderSide orderSide)
        {
            try
            {
                // The side is converted to the component's type and the returned peg converted
                // back; both conversions sit inside the try block, so a value with no mapping is
                // wrapped like any other failure.
                return OrdPosTrkUtil.Convert(_ordPosTrkUtils.GetTrailingPeg(contract, accountId.GatewayAccountId,
                    OrdPosTrkUtil.Convert(orderSide)));
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.GetTrailingPeg] Exception occurred.");
            }
        }

        public AggressiveFlag GetAggressiveFlag(double price, double? bestBid, double? bestAsk,
            double? lastTrade, OrderSide orderSide)
        {
            try
            {
                // price is required, while a missing best bid, best ask or last trade is sent as
                // INVALID_PRICE, so the component must tell a real price from -2147483648.
                return OrdPosTrkUtil.Convert(_ordPosTrkUtils.GetAggressiveFlag(price, getValidPrice(bestBid), getValidPrice(bestAsk),
                    getValidPrice(lastTrade), OrdPosTrkUtil.Convert(orderSide)));
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.GetAggressiveFlag] Exception occurred.");
            }
        }

        public double CalculateTrailingLimitOffset(double price, double bestPrice, OrderSide orderSide)
        {
            try
            {
                // The offset is computed entirely by the component; this method only converts the
                // side.
                return _ordPosTrkUtils.CalculateTrailingLimitOffset(price, bestPrice, OrdPosTrkUtil.Convert(orderSide));
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.CalculateTrailingLimitOffset] Exception occurred.");
            }
        }

        public double CalculateTrailingStopOffset(double price, double bestPrice, OrderSide orderSide)
        {
            try
            {
                // Same shape as CalculateTrailingLimitOffset, calling the component's stop
                // variant.
                return _ordPosTrkUtils.CalculateTrailingStopOffset(price, bestPrice, OrdPosTrkUtil.Convert(orderSide));
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e,
                    "[OrdPosTrkUtility.CalculateTrailingStopOffset] Exception occurred.");
            }
        }

        public IEnumerable<AccountData> GetAllAccounts(IAccountProvider accountProvider, IAstiEnablementsProvider astiEnablementsProvider)
        {
            // Delegates to the static helper without a try block, so its exceptions reach the
            // caller as they are; the component is not used.
            return OrdPosTrkUtil.GetAllAccounts(accountProvider, astiEnablementsProvider);
        }

        /// <summary>
        /// Built locally in a fixed order. None returns an empty list whatever the other arguments
        /// are; Open starts with OpenClose; Close, and any value the switch does not name, start
        /// empty. Example: Open with includeAutomaticOrderFillEffect true and HedgedPosition gives
        /// OpenClose, Automatic, Buy, Sell, Hedged; Close with false and another tracking type
        /// gives Buy, Sell.
        /// </summary>
        public IEnumerable<OrderFillEffect> GetAvailableOrderFillEffectValues(PositionTrackingType positionTrackingType, OpenCloseType openCloseType, bool includeAutomaticOrderFillEffect)
        {
            var result = new List<OrderFillEffect>();
            switch (openCloseType)
            {
                case OpenCloseType.None:
                    return result;
                case OpenCloseType.Open:
                    result.Add(OrderFillEffect.OpenClose);
                    break;
                case OpenCloseType.Close:
                    break;
            }

            if (includeAutomaticOrderFillEffect)
            {
                result.Add(OrderFillEffect.Automatic);
            }
            result.Add(OrderFillEffect.Buy);
            result.Add(OrderFillEffect.Sell);
            if (positionTrackingType == PositionTrackingType.HedgedPosition)
            {
                result.Add(OrderFillEffect.Hedged);
            }

            return result;
        }

        public decimal GetAdjustedFirstDefaultOrderSize(string contract, int gatewayAccountId)
        {
            try
            {
                // Unlike the other account methods, the two default-size methods take the raw
                // gatewayAccountId rather than an AccountId.
                return _ordPosTrkUtils.GetAdjustedFirstDefaultOrderSize(contract, gatewayAccountId);
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e, "[OrdPosTrkUtility.GetAdjustedFirstDefaultOrderSize] Exception occurred.");
            }
        }

        public decimal GetAdjustedSecondDefaultOrderSize(string contract, int gatewayAccountId)
        {
            try
            {
                return _ordPosTrkUtils.GetAdjustedSecondDefaultOrderSize(contract, gatewayAccountId);
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e, "[OrdPosTrkUtility.GetAdjustedSecondDefaultOrderSize] Exception occurred.");
            }
        }

        public decimal RoundOrderSize(decimal orderSize, decimal minSizeIncrement)
        {
            try
            {
                // Rounding is left to the component; no local check is made on a zero or negative
                // increment.
                return _ordPosTrkUtils.RoundOrderSize(orderSize, minSizeIncrement);
            }
            catch (Exception e)
            {
                throw OrdPosTrkUtil.CreateException(e, "[OrdPosTrkUtility.RoundOrderSize] Exception occurred.");
            }
        }

        /// <summary>
        /// Shared unwrap step for the order checks: the order must be a concrete OrderState with a
        /// non-null OmOrderStatus, which is reinterpreted through object as the component's
        /// IOMOrderStatus; a wrong runtime type throws InvalidCastException, which the callers
        /// wrap.
        /// </summary>
        private static DotNetComponentsLib.IOMOrderStatus convert(IOrderState order)
        {
            var orderState = QUAREVIAUtils.EnsureValueNotNull((OrderState) order, "order");
            var omOrderStatus = orderState.OmOrderStatus;
            QUAREVIAUtils.VerifyNotNull(omOrderStatus, nameof(omOrderStatus));
            return (DotNetComponentsLib.IOMOrderStatus) (object) omOrderStatus;
        }

        /// <summary>
        /// Maps a missing price to INVALID_PRICE, so the component always receives a plain double.
        /// </summary>
        private static double getValidPrice(double? price)
        {
            return price ?? INVALID_PRICE;
        }

        /// <summary>
        /// int.MinValue stored as a double, -2147483648.0, marks a price that is absent.
        /// </summary>
        private const double INVALID_PRICE = int.MinValue;
        /// <summary>
        /// Set once in the constructor; every delegating method calls it.
        /// </summary>
        private readonly IOrdPosTrkUtils _ordPosTrkUtils;
        /// <summary>
        /// Used only to build the query-orders filter in DoesOrderMatchFilter.
        /// </summary>
        private readonly IOMFactory _omFactory;
        /// <summary>
        /// Statuses that IsFinalState treats as still active; any status missing from this list
        /// makes IsFinalState return true, so a new active status has to be added here. The list is
        /// static and shared by all instances.
        /// </summary>
        private static readonly IList<OrderStatus> _workingOrderStatuses = new[]
        {
            OrderStatus.AtExchange,
            OrderStatus.Working,
            OrderStatus.Cancelling,
            OrderStatus.PendingAtExchange,
            OrderStatus.PendingCancel,
            OrderStatus.PendingInsert,
            OrderStatus.PendingModify,
            OrderStatus.PendingTransfer,
            OrderStatus.PendingTriggeredOrder,
            OrderStatus.TriggeredOrderPending,
            OrderStatus.Modifying,
            OrderStatus.InMarket,
            // The statuses the host's order manager reports for an order it still works.
            OrderStatus.Opened,
            OrderStatus.Acked,
            OrderStatus.Routed,
            OrderStatus.PartFill,
            OrderStatus.ModReq,
            OrderStatus.ModPend,
            OrderStatus.Mod,
            OrderStatus.CxlReq,
            OrderStatus.CxlPend,
            OrderStatus.CxlFail,
            OrderStatus.Triggered
        };
    }
}
