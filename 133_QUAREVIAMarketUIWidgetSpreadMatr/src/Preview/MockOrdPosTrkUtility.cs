/*
 * Implements IOrdPosTrkUtility for the spread matrix preview with fixed answers in place of order
 * and position tracking logic. The members that return a value ignore their arguments. Fit mode is
 * reported as not required, the list of fill-effect choices is empty, and every default or rounded
 * order size comes back as zero. No state is held, so calls can be made in any order.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Preview
{
   /// <summary>
   /// Holds no fields, so no call depends on an earlier one.
   /// </summary>
   internal sealed class MockOrdPosTrkUtility : IOrdPosTrkUtility
   {
      public void MergeTransactions(IOrderState source, IOrderState destination)
      {
         throw new NotImplementedException();
      }

      public double CalculateLimitPrice(string contract, double oldStopPrice, double oldLimitPrice, double newStopPrice)
      {
         throw new NotImplementedException();
      }

      public bool DoesOrderMatchStatusFilter(IOrderState order, OrderStatusFilter orderStatusFilter)
      {
         throw new NotImplementedException();
      }

      public bool DoesOrderMatchFilter(IAccountProvider accountProvider, IAstiEnablementsProvider astiEnablementsProvider, IOrderState order, OrderFilterData orderFilterData)
      {
         throw new NotImplementedException();
      }

      public bool IsOrderMostRecent(IOrderState newOrder, IOrderState knownOrder)
      {
         throw new NotImplementedException();
      }

      public bool IsLimitOrderAction(string contract, AccountId accountId, bool isBuySide, double? price, double? lastTradePrice, double? settlementPrice, double? bestBid, double? bestAsk)
      {
         throw new NotImplementedException();
      }

      public void CopyModificationData(IOrderState source, IOrderState destination)
      {
         throw new NotImplementedException();
      }

      public bool CanOrderPriceBeModified(IOrderState order)
      {
         throw new NotImplementedException();
      }

      public bool CanOrderBeModified(IOrderState order)
      {
         throw new NotImplementedException();
      }

      public bool IsOrderHang(IOrderState order)
      {
         throw new NotImplementedException();
      }

      public bool IsUdsOrder(IOrderState order)
      {
         throw new NotImplementedException();
      }

      public bool IsSyntheticStrategyOrder(IOrderState order)
      {
         throw new NotImplementedException();
      }

      public bool IsSyntheticStrategyLegOrder(IOrderState order)
      {
         throw new NotImplementedException();
      }

      public bool CanOrderBeCancelled(IOrderState order)
      {
         throw new NotImplementedException();
      }

      public bool IsContractTradable(string contract, AccountId accountId)
      {
         throw new NotImplementedException();
      }

      public void AdaptForContractAccount(string contract, AccountId accountId, OrderType orderType, ExecuteInstructions executeInstructions, int genericOrderId, out OrderType adaptedOrderType, out ExecuteInstructions adaptedExecuteInstructions, out int adaptedGenericOrderId)
      {
         throw new NotImplementedException();
      }

      public bool IsFinalState(IOrderState orderState)
      {
         throw new NotImplementedException();
      }

      public CancelOrderInstruction GetCancelOrderInstruction(IOrderState order, bool invertCancellationInstruction)
      {
         throw new NotImplementedException();
      }

      public bool IsOrderAllowed(string contract, AccountId accountId, OrderParameters orderParameters)
      {
         throw new NotImplementedException();
      }

      public bool IsOrderSynthetic(string contract, AccountId accountId, OrderParameters orderParameters)
      {
         throw new NotImplementedException();
      }

      public bool IsDurationAndFillPolicyAllowedForOrder(string contract, AccountId accountId, OrderDurationAndFillPolicy orderDurationAndFillPolicy, OrderParameters orderParameters)
      {
         throw new NotImplementedException();
      }

      /// <summary>
      /// False for any contract and account, so callers that branch on fit mode always take the
      /// path where it is not needed.
      /// </summary>
      public bool IsFitModeRequired(string contract, AccountId accountId)
      {
         return false;
      }

      public TrailingPeg GetTrailingPeg(string contract, AccountId accountId, OrderSide orderSide)
      {
         throw new NotImplementedException();
      }

      public AggressiveFlag GetAggressiveFlag(double price, double? bestBid, double? bestAsk, double? lastTrade, OrderSide orderSide)
      {
         throw new NotImplementedException();
      }

      public double CalculateTrailingLimitOffset(double price, double bestPrice, OrderSide orderSide)
      {
         throw new NotImplementedException();
      }

      public double CalculateTrailingStopOffset(double price, double bestPrice, OrderSide orderSide)
      {
         throw new NotImplementedException();
      }

      public IEnumerable<AccountData> GetAllAccounts(IAccountProvider accountProvider, IAstiEnablementsProvider astiEnablementsProvider)
      {
         throw new NotImplementedException();
      }

      /// <summary>
      /// A new empty list is built on each call rather than null, so callers can enumerate or count
      /// it without a null check. A fill-effect picker fed from it has no entries, whatever
      /// tracking type, open/close type or automatic flag is passed.
      /// </summary>
      public IEnumerable<OrderFillEffect> GetAvailableOrderFillEffectValues(PositionTrackingType positionTrackingType, OpenCloseType openCloseType, bool showAutomaticOrderFillEffect)
      {
         return new List<OrderFillEffect>();
      }

      /// <summary>
      /// Zero for every contract and gateway account, so the first default size slot always reads
      /// as zero.
      /// </summary>
      public decimal GetAdjustedFirstDefaultOrderSize(string contract, int gatewayAccountId)
      {
         return decimal.Zero;
      }

      /// <summary>
      /// Behaves like the first default size: zero regardless of input.
      /// </summary>
      public decimal GetAdjustedSecondDefaultOrderSize(string contract, int gatewayAccountId)
      {
         return decimal.Zero;
      }

      /// <summary>
      /// Ignores both arguments, so a size of 7 with increment 5 becomes 0 here, not 5 or 10. Any
      /// size rounded through this method ends up as zero.
      /// </summary>
      public decimal RoundOrderSize(decimal orderSize, decimal minSizeIncrement)
      {
         return decimal.Zero;
      }
   }
}
