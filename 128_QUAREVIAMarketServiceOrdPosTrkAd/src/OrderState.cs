/*
 * Holds one snapshot of an order as the order management layer reports it: the raw IOMOrderStatus,
 * the placement data, fills, sizes, timestamps, transactions and parent links. All values come in
 * through the constructor. It rejects null for the status, the placement data, the gateway order
 * id, the account and the transaction list, and rejects an empty symbol. Every property except
 * ModificationData has a private setter, so apart from that one the state cannot change after
 * construction. ToString prints a chosen subset of the fields for logging.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using ORILib;
using OrderSide = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSide;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    internal sealed class OrderState : IOrderState
    {
        public OrderState(
            IOMOrderStatus omOrderStatus,
            OrderPlacementData placedOrder,
            string id,
            OrderType type,
            OrderSide side,
            ExtendedOrderSide extendedSide,
            OrderStatus status,
            string symbol,
            AccountId accountId,
            double averageFillPrice,
            int fillCount,
            decimal fillSize,
            decimal remainSize,
            DateTime placeTime,
            DateTime lastFillTime,
            DateTime timeLast,
            IList<OrderTransaction> orderTransactions,
            OrderModificationData modificationData,
            bool isAcknowledgeDelayed,
            string parentOrderId,
            bool isParent,
            string exchangeOrderId)
        {
            // Each required argument is checked as it is stored, so the error names the first
            // missing argument in this order: status, placement data, id, symbol, account,
            // transactions.
            OmOrderStatus = omOrderStatus.EnsureArgumentNotNull(nameof(omOrderStatus));
            PlacedOrder = placedOrder.EnsureArgumentNotNull(nameof(placedOrder));
            GatewayOrderId = id.EnsureArgumentNotNull(nameof(id));
            // The symbol must be non-null and non-empty, while the gateway order id only has to be
            // non-null, so an empty id string is accepted.
            Symbol = symbol.EnsureArgumentNotNullOrEmpty(nameof(symbol));
            AccountId = accountId.EnsureArgumentNotNull(nameof(accountId));
            Transactions = orderTransactions.EnsureArgumentNotNull(nameof(orderTransactions));

            // These values are stored unchecked: sizes, counts and prices may be zero or negative,
            // and modification data may be null.
            Type = type;
            Side = side;
            ExtendedSide = extendedSide;
            Status = status;
            AverageFillPrice = averageFillPrice;
            FillCount = fillCount;
            FillSize = fillSize;
            RemainSize = remainSize;
            PlaceTime = placeTime;
            LastFillTime = lastFillTime;
            TimeLast = timeLast;
            ModificationData = modificationData;
            IsAcknowledgeDelayed = isAcknowledgeDelayed;
            // Id joins the gateway account id with the placement's client id, not the gateway
            // order id; it reads the properties, so it must stay after AccountId and PlacedOrder
            // are assigned or it would dereference null.
            Id = new UniqueOrderId(AccountId.GatewayAccountId, PlacedOrder.ClientId);
            ParentGatewayOrderId = parentOrderId;
            IsParent = isParent;
            // A null exchange id is stored as an empty string, so readers never see null here,
            // while ParentGatewayOrderId keeps a null as given.
            ExchangeOrderId = exchangeOrderId ?? string.Empty;
        }

        public UniqueOrderId Id { get; private set; }
        public OrderPlacementData PlacedOrder { get; private set; }
        public string GatewayOrderId { get; private set; }
        public OrderType Type { get; private set; }
        public OrderSide Side { get; private set; }
        public ExtendedOrderSide ExtendedSide { get; private set; }
        public OrderStatus Status { get; private set; }

        public string Symbol { get; private set; }
        public AccountId AccountId { get; private set; }
        public double AverageFillPrice { get; private set; }
        public int FillCount { get; private set; }
        public decimal FillSize { get; private set; }
        public decimal RemainSize { get; private set; }
        public DateTime PlaceTime { get; private set; }
        public DateTime LastFillTime { get; private set; }
        public DateTime TimeLast { get; private set; }
        public IList<OrderTransaction> Transactions { get; private set; }
        /// <summary>
        /// The only property with a public setter, so modification data can be replaced on an
        /// existing snapshot.
        /// </summary>
        public OrderModificationData ModificationData { get; set; }
        public bool IsAcknowledgeDelayed { get; private set; }
        public IOMOrderStatus OmOrderStatus { get; private set; }
        public string ParentGatewayOrderId { get; private set; }
        public bool IsParent { get; private set; }
        public string ExchangeOrderId { get; private set; }

        public override string ToString()
        {
            // Id, PlaceTime, LastFillTime, Transactions, ModificationData, OmOrderStatus,
            // ParentGatewayOrderId and IsParent are left out, so a logged order shows neither its
            // fill history nor its parent links.
            return new ToStringUtility(typeof(OrderState))
                .Append(nameof(GatewayOrderId), GatewayOrderId)
                .Append(nameof(Symbol), Symbol)
                .Append(nameof(AccountId), AccountId)
                .Append(nameof(Type), Type)
                .Append(nameof(Side), Side)
                .Append(nameof(ExtendedSide), ExtendedSide)
                .Append(nameof(Status), Status)
                .Append(nameof(AverageFillPrice), AverageFillPrice)
                .Append(nameof(FillCount), FillCount)
                .Append(nameof(FillSize), FillSize)
                .Append(nameof(RemainSize), RemainSize)
                .Append(nameof(TimeLast), TimeLast)
                .Append(nameof(IsAcknowledgeDelayed), IsAcknowledgeDelayed)
                .Append(nameof(PlacedOrder), PlacedOrder)
                .Append(nameof(ExchangeOrderId), ExchangeOrderId)
                .ToString();
        }
    }
}
