/*
 * Immutable order-type parameters compared by value: order type, execute instructions, a generic
 * order id and an aggressive flag. The shorter constructors chain to the full one and fill the
 * missing parts with ExecuteInstructions.Empty, the -1 sentinel for the generic order id, and
 * AggressiveFlag.Undefined. GetDefaultOrderParameters builds exactly that default for a type, and
 * IsDefaultOrderParameters tests for it.
 */
using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{

    public sealed class OrderParameters : IEquatable<OrderParameters>
    {
        /// <summary>
        /// Sentinel for no generic order id; the default check recognises it, so an explicit -1
        /// from a caller also counts as default.
        /// </summary>
        private const int INVALID_GENERIC_ORDER_ID = -1;

        public OrderParameters(OrderType orderType, ExecuteInstructions executeInstructions, int genericOrderId, AggressiveFlag aggressiveFlag)
        {
            OrderType = orderType;
            ExecuteInstructions = executeInstructions;
            GenericOrderId = genericOrderId;
            AggressiveFlag = aggressiveFlag;
        }

        /// <summary>
        /// Namespace-qualified names resolve to the ExecuteInstructions and AggressiveFlag types
        /// rather than to the same-named properties of this class.
        /// </summary>
        public OrderParameters(OrderType orderType) : this(orderType, Service.OrdPosTrkAdapterContract.ExecuteInstructions.Empty, INVALID_GENERIC_ORDER_ID, Service.OrdPosTrkAdapterContract.AggressiveFlag.Undefined)
        {
        }

        public OrderParameters(OrderType orderType, AggressiveFlag aggressiveFlag) : this(orderType, Service.OrdPosTrkAdapterContract.ExecuteInstructions.Empty, INVALID_GENERIC_ORDER_ID, aggressiveFlag)
        {
        }

        public OrderParameters(OrderType orderType, ExecuteInstructions executeInstructions) : this(orderType, executeInstructions, INVALID_GENERIC_ORDER_ID, Service.OrdPosTrkAdapterContract.AggressiveFlag.Undefined)
        {
        }

        public OrderParameters(OrderType orderType,
            ExecuteInstructions executeInstructions, int genericOrderId) : this(orderType, executeInstructions, genericOrderId, Service.OrdPosTrkAdapterContract.AggressiveFlag.Undefined)
        {
        }

        /// <summary>
        /// Compares all four fields, matching the hash; unlike the object overload, it takes no
        /// reference shortcut.
        /// </summary>
        public bool Equals(OrderParameters other)
        {
            if (other == null)
                return false;

            return OrderType == other.OrderType
                && ExecuteInstructions == other.ExecuteInstructions
                && GenericOrderId == other.GenericOrderId
                && AggressiveFlag == other.AggressiveFlag;
        }

        public OrderType OrderType { get; private set; }

        public ExecuteInstructions ExecuteInstructions { get; private set; }

        public int GenericOrderId { get; private set; }

        public AggressiveFlag AggressiveFlag { get; private set; }

        /// <summary>
        /// Gives the same result as the single-argument constructor.
        /// </summary>
        public static OrderParameters GetDefaultOrderParameters(OrderType orderType)
        {
            return new OrderParameters(orderType, Service.OrdPosTrkAdapterContract.ExecuteInstructions.Empty, INVALID_GENERIC_ORDER_ID, Service.OrdPosTrkAdapterContract.AggressiveFlag.Undefined);
        }

        /// <summary>
        /// Ignores OrderType: OrderParameters(Limit) and OrderParameters(Market) both return true.
        /// A null argument returns false, as does any instance with ExecuteInstructions other than
        /// Empty, a generic id other than -1, or a flag other than Undefined.
        /// </summary>
        public static bool IsDefaultOrderParameters(OrderParameters orderParameters)
        {
            return orderParameters != null
                && orderParameters.ExecuteInstructions == Service.OrdPosTrkAdapterContract.ExecuteInstructions.Empty
                && orderParameters.GenericOrderId == INVALID_GENERIC_ORDER_ID
                && orderParameters.AggressiveFlag == Service.OrdPosTrkAdapterContract.AggressiveFlag.Undefined;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            return Equals(obj as OrderParameters);
        }

        public override int GetHashCode()
        {
            int hash = HashCodeUtility.SEED;
            hash = HashCodeUtility.hash(hash, OrderType);
            hash = HashCodeUtility.hash(hash, ExecuteInstructions);
            hash = HashCodeUtility.hash(hash, GenericOrderId);
            hash = HashCodeUtility.hash(hash, AggressiveFlag);
            return hash;
        }
    }
}
