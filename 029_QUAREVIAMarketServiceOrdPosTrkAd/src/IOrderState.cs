/*
 * Read-only view of one order: its ids, the OrderPlacementData it was placed with, type, sides,
 * status, fills, timestamps, transactions and modification data. Every member is a getter, and
 * FillSize and RemainSize are decimal, like OrderPlacementData.Size.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    public interface IOrderState
    {
        UniqueOrderId Id { get; }
        OrderPlacementData PlacedOrder { get; }
        string GatewayOrderId { get; }
        OrderType Type { get; }
        OrderSide Side { get; }
        ExtendedOrderSide ExtendedSide { get; }
        OrderStatus Status { get; }
        string Symbol { get; }
        AccountId AccountId { get; }
        double AverageFillPrice { get; }
        int FillCount { get; }
        decimal FillSize { get; }
        decimal RemainSize { get; }
        DateTime PlaceTime { get; }
        DateTime LastFillTime { get; }
        DateTime TimeLast { get; }
        IList<OrderTransaction> Transactions { get; }
        OrderModificationData ModificationData { get; }
        bool IsAcknowledgeDelayed { get; }
        /// <summary>
        /// The parent is referenced by its gateway order id, a string, not by a UniqueOrderId.
        /// </summary>
        string ParentGatewayOrderId { get; }
        bool IsParent { get; }
        string ExchangeOrderId { get; }
    }
}
