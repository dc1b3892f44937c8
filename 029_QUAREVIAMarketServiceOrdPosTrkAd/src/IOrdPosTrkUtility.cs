/*
 * Order, pricing and account helpers. Methods that need accounts or enablements take
 * IAccountProvider and IAstiEnablementsProvider as arguments, and most contract checks take a
 * contract string with an AccountId. The copy and merge methods write from source into
 * destination.
 */
using System.Collections.Generic;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface IOrdPosTrkUtility
    {
        void MergeTransactions(IOrderState source, IOrderState destination);

        /// <summary>
        /// Takes the old stop and limit prices and the new stop price for a contract and returns
        /// one limit price; every value is a plain double, with no null case.
        /// </summary>
        double CalculateLimitPrice(string contract, double oldStopPrice, double oldLimitPrice, double newStopPrice);

        bool DoesOrderMatchStatusFilter(IOrderState order, OrderStatusFilter orderStatusFilter);

        bool DoesOrderMatchFilter(IAccountProvider accountProvider, IAstiEnablementsProvider astiEnablementsProvider,
            IOrderState order, OrderFilterData orderFilterData);

        bool IsOrderMostRecent(IOrderState newOrder, IOrderState knownOrder);

        /// <summary>
        /// The price and the market inputs are nullable, so the last trade, settlement, best bid
        /// and best ask can each be missing.
        /// </summary>
        bool IsLimitOrderAction(string contract, AccountId accountId, bool isBuySide, double? price,
            double? lastTradePrice, double? settlementPrice, double? bestBid,
            double? bestAsk);

        void CopyModificationData(IOrderState source, IOrderState destination);
        bool CanOrderPriceBeModified(IOrderState order);

        bool CanOrderBeModified(IOrderState order);

        bool IsOrderHang(IOrderState order);

        bool IsUdsOrder(IOrderState order);

        bool IsSyntheticStrategyOrder(IOrderState order);

        bool IsSyntheticStrategyLegOrder(IOrderState order);

        bool CanOrderBeCancelled(IOrderState order);

        bool IsContractTradable(string contract, AccountId accountId);

        /// <summary>
        /// Results come back through three out parameters rather than a return value, one for each
        /// of the order type, execute instructions and generic order id passed in.
        /// </summary>
        void AdaptForContractAccount(string contract, AccountId accountId, OrderType orderType,
            ExecuteInstructions executeInstructions, int genericOrderId, out OrderType adaptedOrderType,
            out ExecuteInstructions adaptedExecuteInstructions, out int adaptedGenericOrderId);

        bool IsFinalState(IOrderState orderState);

        CancelOrderInstruction GetCancelOrderInstruction(IOrderState order, bool invertCancellationInstruction);

        bool IsOrderAllowed(string contract, AccountId accountId, OrderParameters orderParameters);

        bool IsOrderSynthetic(string contract, AccountId accountId, OrderParameters orderParameters);

        bool IsDurationAndFillPolicyAllowedForOrder(string contract, AccountId accountId,
            OrderDurationAndFillPolicy orderDurationAndFillPolicy, OrderParameters orderParameters);

        bool IsFitModeRequired(string contract, AccountId accountId);

        TrailingPeg GetTrailingPeg(string contract, AccountId accountId, OrderSide orderSide);

        /// <summary>
        /// The price is required, but bestBid, bestAsk and lastTrade are nullable.
        /// </summary>
        AggressiveFlag GetAggressiveFlag(double price, double? bestBid, double? bestAsk, double? lastTrade,
            OrderSide orderSide);

        double CalculateTrailingLimitOffset(double price, double bestPrice, OrderSide orderSide);

        double CalculateTrailingStopOffset(double price, double bestPrice, OrderSide orderSide);

        IEnumerable<AccountData> GetAllAccounts(IAccountProvider accountProvider, IAstiEnablementsProvider astiEnablementsProvider);

        IEnumerable<OrderFillEffect> GetAvailableOrderFillEffectValues(PositionTrackingType positionTrackingType,
            OpenCloseType openCloseType, bool includeAutomaticOrderFillEffect);

        /// <summary>
        /// These two take an int gateway account id, not the AccountId that the other contract
        /// checks use.
        /// </summary>
        decimal GetAdjustedFirstDefaultOrderSize(string contract, int gatewayAccountId);

        decimal GetAdjustedSecondDefaultOrderSize(string contract, int gatewayAccountId);

        /// <summary>
        /// Both the size and the minimum increment are decimal, so the rounding works in base ten.
        /// </summary>
        decimal RoundOrderSize(decimal orderSize, decimal minSizeIncrement);
    }
}
