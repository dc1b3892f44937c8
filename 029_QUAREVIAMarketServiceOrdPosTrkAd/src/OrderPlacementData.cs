/*
 * Base data for placing one order. A derived class passes every order field to the protected
 * constructor, which checks only the symbol and the client order id and stores the rest as given.
 * ToString lists all sixteen properties by name. IOrderState.PlacedOrder and the placement methods
 * of IOrderManagementProvider carry instances of it.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    /// <summary>
    /// Abstract, so only derived classes are created; they can add fields but cannot reassign these
    /// get-only properties.
    /// </summary>
    public abstract class OrderPlacementData
    {
        protected OrderPlacementData(string clientOrderId, OrderType type, OrderSide side, string symbol,
            AccountId accountId, decimal size, decimal visibleIcebergSize,
            OrderPlacementInterfaceId orderPlacementInterfaceId, OrderDuration duration,
            ExecuteInstructions executeInstructions, AggressiveFlag aggressiveFlag, string algoStrategy,
            OrderSpeculationType orderSpeculationType, OrderFillEffect orderFillEffect,
            ExtendedOrderSide extendedOrderSide, string orderLocateId)
        {
            // The symbol is checked before the client id, and the value that
            // QUAREVIAUtils.EnsureArgumentNotNullOrEmpty returns is the one stored.
            Symbol = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(symbol, nameof(symbol));
            ClientId = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(clientOrderId, nameof(clientOrderId));
            // The remaining arguments are stored as passed, with no checks, so AlgoStrategy and
            // OrderLocateId may be null or empty.
            Type = type;
            Side = side;
            AccountId = accountId;
            Size = size;
            // VisibleIcebergSize and Size are stored independently, and no relation between them
            // is enforced here.
            VisibleIcebergSize = visibleIcebergSize;
            OrderPlacementInterfaceId = orderPlacementInterfaceId;
            Duration = duration;
            // A [Flags] value over ulong, so a combination such as Aon | Trail is stored as one
            // value.
            ExecuteInstructions = executeInstructions;
            AggressiveFlag = aggressiveFlag;
            AlgoStrategy = algoStrategy;
            OrderSpeculationType = orderSpeculationType;
            OrderFillEffect = orderFillEffect;
            ExtendedOrderSide = extendedOrderSide;
            OrderLocateId = orderLocateId;
        }

        /// <summary>
        /// Every property is get-only and is set once, in the constructor.
        /// </summary>
        public string ClientId { get; }
        public OrderType Type { get; }
        public OrderSide Side { get; }
        public string Symbol { get; }
        public AccountId AccountId { get; }
        public decimal Size { get; }
        public decimal VisibleIcebergSize { get; }
        public OrderPlacementInterfaceId OrderPlacementInterfaceId { get; }
        public OrderDuration Duration { get; }
        public ExecuteInstructions ExecuteInstructions { get; }
        public AggressiveFlag AggressiveFlag { get; }
        public string AlgoStrategy { get; }
        public OrderSpeculationType OrderSpeculationType { get; }
        public OrderFillEffect OrderFillEffect { get; }
        public ExtendedOrderSide ExtendedOrderSide { get; }
        public string OrderLocateId { get; }

        public override string ToString()
        {
            // Receives the runtime type of the derived instance, not OrderPlacementData itself. A
            // new property appears in the output only if it is also appended here.
            return new ToStringUtility(GetType())
                .Append(nameof(ClientId), ClientId)
                .Append(nameof(Type), Type)
                .Append(nameof(Side), Side)
                .Append(nameof(Symbol), Symbol)
                .Append(nameof(AccountId), AccountId)
                .Append(nameof(Size), Size)
                .Append(nameof(VisibleIcebergSize), VisibleIcebergSize)
                .Append(nameof(OrderPlacementInterfaceId), OrderPlacementInterfaceId)
                .Append(nameof(Duration), Duration)
                .Append(nameof(ExecuteInstructions), ExecuteInstructions)
                .Append(nameof(AggressiveFlag), AggressiveFlag)
                .Append(nameof(AlgoStrategy), AlgoStrategy)
                .Append(nameof(OrderSpeculationType), OrderSpeculationType)
                .Append(nameof(OrderFillEffect), OrderFillEffect)
                .Append(nameof(ExtendedOrderSide), ExtendedOrderSide)
                .Append(nameof(OrderLocateId), OrderLocateId)
                .ToString();
        }
    }
}
