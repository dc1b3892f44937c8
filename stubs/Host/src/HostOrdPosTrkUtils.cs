// Stand-in for the native host application (not part of this code and not rebuilt): the order helper
// component it creates for the .NET side (DotNetComponentsLib.IOrdPosTrkUtils), computed from the host's
// order manager and market data.

using System;
using System.Collections.Generic;
using System.Linq;

using DotNetComponentsLib;

using ORILib;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's order helpers: what an order, a contract and an account allow, and prices and sizes
    /// adjusted to the contract. Invalid prices are passed as int.MinValue.
    /// </summary>
    internal sealed class HostOrdPosTrkUtils : IOrdPosTrkUtils
    {
        private readonly HostOrderManager _orderManager;
        private readonly HostMarketData _marketData;

        public HostOrdPosTrkUtils(HostOrderManager orderManager, HostMarketData marketData)
        {
            _orderManager = orderManager;
            _marketData = marketData;
        }

        /// <summary>The transactions of both lists, each once, destination's first.</summary>
        public DotNetComponentsLib.IOMOrderTransactionSortedContainer MergeTransactions(DotNetComponentsLib.IOMOrderTransactionSortedContainer source,
            DotNetComponentsLib.IOMOrderTransactionSortedContainer destination)
        {
            var merged = new List<IOMOrderTransaction>();
            foreach (var list in new[] { destination, source })
            {
                for (int i = 0; list != null && i < list.Count; i++)
                {
                    if (!merged.Any(t => t.transid == list[i].transid))
                    {
                        merged.Add(list[i]);
                    }
                }
            }

            return new HostOrderObjects.Transactions(merged);
        }

        /// <summary>The limit price that keeps its distance to the stop price when the stop moves.</summary>
        public double CalculateLimitPrice(string contract, double oldStopPrice, double oldLimitPrice, double newStopPrice)
        {
            return newStopPrice + (oldLimitPrice - oldStopPrice);
        }

        /// <summary>Whether the new status is not older than the known one.</summary>
        public bool IsOrderMostRecent(DotNetComponentsLib.IOMOrderStatus newOrder, DotNetComponentsLib.IOMOrderStatus knownOrder)
        {
            return newOrder.timelast >= knownOrder.timelast;
        }

        public bool DoesOrderMatchStatFilter(DotNetComponentsLib.IOMOrderStatus order, eOMOrderStatFilter statFilter)
        {
            return HostOrderManager.MatchesStatusFilter(order.ostat, statFilter);
        }

        /// <summary>Whether the filter selects the order by symbol, order id, account and status.</summary>
        public bool DoesOrderMatchFilter(DotNetComponentsLib.IOMOrderStatus order, DotNetComponentsLib.IOMQueryOrdersFilter filter)
        {
            IOMPlaceOrder placed = order.PlaceOrder;
            if (!string.IsNullOrEmpty(filter.Symbol) && !string.Equals(filter.Symbol, placed.Symbol, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(filter.OrderID) && filter.OrderID != order.OrderID)
            {
                return false;
            }

            var accounts = filter.accounts as HostOrderObjects.AccountList;
            int accountId = placed.Account == null || placed.Account.AcctID == null ? 0 : placed.Account.AcctID.gwacctid;
            if (!filter.bAllAccounts && accounts != null && !Enumerable.Range(0, accounts.Count).Any(i => accounts[i].AcctID != null && accounts[i].AcctID.gwacctid == accountId))
            {
                return false;
            }

            return HostOrderManager.MatchesStatusFilter(order.ostat, filter.ostat);
        }

        /// <summary>
        /// Whether an order at that price rests as a limit order: a buy below the best ask (else
        /// the theoretical close), a sell above the best bid.
        /// </summary>
        public bool IsLimitOrderAction(string contract, int gatewayAccountId, bool isBuySide, double price, double theoClosePrice, double bestBid, double bestAsk)
        {
            double reference = isBuySide ? (valid(bestAsk) ? bestAsk : theoClosePrice) : (valid(bestBid) ? bestBid : theoClosePrice);
            if (!valid(reference))
            {
                return true;
            }

            return isBuySide ? price < reference : price > reference;
        }

        public bool IsPriceModificationAllowed(DotNetComponentsLib.IOMOrderStatus order)
        {
            return isWorking(order) && !(order.PlaceOrder is IOMPlaceMarketOrder);
        }

        public bool CanOrderBeModified(DotNetComponentsLib.IOMOrderStatus order)
        {
            return isWorking(order);
        }

        public bool CanOrderBeCancelled(DotNetComponentsLib.IOMOrderStatus order)
        {
            return isWorking(order);
        }

        /// <summary>Whether the order waits for the exchange's answer to a request.</summary>
        public bool IsOrderHang(DotNetComponentsLib.IOMOrderStatus order)
        {
            switch (order.ostat)
            {
                case eOMOrderStat.eOM_OS_Opened:
                case eOMOrderStat.eOM_OS_ModReq:
                case eOMOrderStat.eOM_OS_ModPend:
                case eOMOrderStat.eOM_OS_CxlReq:
                case eOMOrderStat.eOM_OS_CxlPend:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>The stand-in's orders are never of a user-defined synthetic.</summary>
        public bool IsUDSOrder(DotNetComponentsLib.IOMOrderStatus order)
        {
            return false;
        }

        public bool IsSynthStrategyOrder(DotNetComponentsLib.IOMOrderStatus order)
        {
            return order.PlaceOrder != null && order.PlaceOrder.synthetic && order.PlaceOrder.is_parent;
        }

        /// <summary>A leg order names the order it comes from.</summary>
        public bool IsSynthStrategyLegOrder(DotNetComponentsLib.IOMOrderStatus order)
        {
            return order.PlaceOrder != null && order.PlaceOrder.synProps != null && !string.IsNullOrEmpty(order.PlaceOrder.synProps.originorderid);
        }

        public eOMCancelOrderInstruction GetCancelOrderInstruction(DotNetComponentsLib.IOMOrderStatus order, bool invertCancellationInstruction)
        {
            return eOMCancelOrderInstruction.eOM_COI_Normal;
        }

        /// <summary>A contract of the host's market data in one of its accounts.</summary>
        public bool IsContractTradable(string contract, int gatewayAccountId)
        {
            return _orderManager.IsAccount(gatewayAccountId) && (_marketData == null || _marketData.Find(contract) != null);
        }

        /// <summary>The stand-in's contracts take every order as it is.</summary>
        public void AdaptForContractAccount(string contract, int gatewayAccountId, DotNetComponentsLib.eOMOrderType orderType, ulong executeInstructions,
            int genericOrderId, out DotNetComponentsLib.eOMOrderType adaptedOrderType, out ulong adaptedExecuteInstructions, out int adaptedGenericOrderId)
        {
            adaptedOrderType = orderType;
            adaptedExecuteInstructions = executeInstructions;
            adaptedGenericOrderId = genericOrderId;
        }

        public bool IsOrderAllowed(string contract, int gatewayAccountId, DotNetComponentsLib.eOMOrderType orderType, int executeInstructions)
        {
            return orderType != DotNetComponentsLib.eOMOrderType.eOM_None && IsContractTradable(contract, gatewayAccountId);
        }

        public bool IsOrderSynthetic(string contract, int gatewayAccountId, DotNetComponentsLib.eOMOrderType orderType, int executeInstructions)
        {
            return false;
        }

        /// <summary>A market order lasts the day or is immediate; other orders take every duration.</summary>
        public bool IsDurationAndFillPolicyAllowedForOrder(string contract, int gatewayAccountId, eOMDuration duration, bool isNativeIceberg,
            DotNetComponentsLib.eOMOrderType orderType, int executeInstructions)
        {
            return orderType != DotNetComponentsLib.eOMOrderType.eOM_Market
                || duration == eOMDuration.eOM_Day || duration == eOMDuration.eOM_IOC || duration == eOMDuration.eOM_FOK;
        }

        public bool IsFITModeRequired(string contract, int gatewayAccountId)
        {
            return false;
        }

        public eOMTrailingPeg GetTrailingPeg(string contract, int gatewayAccountId, eOMOrderSide orderSide)
        {
            return eOMTrailingPeg.eOM_TM_None;
        }

        /// <summary>An order that takes the opposite quote is aggressive.</summary>
        public eOMAggressiveFlag GetAggressiveFlag(double price, double bestBid, double bestAsk, double lastTrade, eOMOrderSide orderSide)
        {
            double opposite = orderSide == eOMOrderSide.eOM_OS_Buy ? bestAsk : bestBid;
            if (!valid(price) || !valid(opposite))
            {
                return eOMAggressiveFlag.eOM_AF_Unknown;
            }

            bool aggressive = orderSide == eOMOrderSide.eOM_OS_Buy ? price >= opposite : price <= opposite;
            return aggressive ? eOMAggressiveFlag.eOM_AF_Yes : eOMAggressiveFlag.eOM_AF_No;
        }

        /// <summary>The distance of a trailing limit price behind the best price.</summary>
        public double CalculateTrailingLimitOffset(double price, double bestPrice, eOMOrderSide orderSide)
        {
            return orderSide == eOMOrderSide.eOM_OS_Buy ? bestPrice - price : price - bestPrice;
        }

        /// <summary>The distance of a trailing stop price behind the best price.</summary>
        public double CalculateTrailingStopOffset(double price, double bestPrice, eOMOrderSide orderSide)
        {
            return orderSide == eOMOrderSide.eOM_OS_Buy ? price - bestPrice : bestPrice - price;
        }

        public decimal GetAdjustedFirstDefaultOrderSize(string contract, int gatewayAccountId)
        {
            return Math.Max(1, _orderManager.GetCAPrefs(0, contract, gatewayAccountId, true).GetValueDecimal((int)eTPSettingID.OB_DEFAULT_ORDER_QUANTITY));
        }

        public decimal GetAdjustedSecondDefaultOrderSize(string contract, int gatewayAccountId)
        {
            return Math.Max(1, _orderManager.GetCAPrefs(0, contract, gatewayAccountId, true).GetValueDecimal((int)eTPSettingID.OB_SECOND_DEFAULT_ORDER_QUANTITY));
        }

        /// <summary>The size rounded to a whole number of increments, at least one increment.</summary>
        public decimal RoundOrderSize(decimal orderSize, decimal minSizeIncrement)
        {
            if (minSizeIncrement <= 0)
            {
                return orderSize;
            }

            return Math.Max(minSizeIncrement, Math.Round(orderSize / minSizeIncrement, MidpointRounding.AwayFromZero) * minSizeIncrement);
        }

        private static bool valid(double price)
        {
            return price != int.MinValue && !double.IsNaN(price) && price > 0;
        }

        private static bool isWorking(DotNetComponentsLib.IOMOrderStatus order)
        {
            return HostOrderManager.MatchesStatusFilter(order.ostat, eOMOrderStatFilter.eOM_OS_Filter_Open);
        }
    }
}
