/*
 * Key for a query made of an OrderFilterData plus a SortingCriterion and a SortingOrder. Equality
 * requires all three to match, and GetHashCode combines the same three. All properties have
 * private setters assigned once in the constructor, so the hash stays stable while the key sits in
 * a hashed collection.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter.ObserverIdentityKeys
{
    internal sealed class OrderQueryObserverIdentityKey : IEquatable<OrderQueryObserverIdentityKey>
    {
        public OrderQueryObserverIdentityKey(
                OrderFilterData orderFilterData,
                SortingCriterion sortingCriterion,
                SortingOrder sortingOrder)
        {
            // Only the filter is null-checked, and the two sorting values are stored as passed.
            OrdersFilterData = orderFilterData.EnsureArgumentNotNull("ordersFilter");
            SortingCriterion = sortingCriterion;
            SortingOrder = sortingOrder;
        }

        public OrderFilterData OrdersFilterData { get; private set; }
        public SortingCriterion SortingCriterion { get; private set; }
        public SortingOrder SortingOrder { get; private set; }

        public override int GetHashCode()
        {
            // The innermost call folds the filter into SEED, then SortingCriterion is folded in,
            // then SortingOrder. These are the same fields that Equals compares.
            return HashCodeUtility.hash(
                    HashCodeUtility.hash(
                            HashCodeUtility.hash(HashCodeUtility.SEED, OrdersFilterData), SortingCriterion),
                    SortingOrder);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as OrderQueryObserverIdentityKey);
        }

        public override string ToString()
        {
            return (new ToStringUtility(typeof (OrderQueryObserverIdentityKey))
                        .Append("OrdersFilter", OrdersFilterData)
                        .Append("SortingCriterion", SortingCriterion)
                        .Append("SortingOrder", SortingOrder)).ToString();
        }

        #region IEquatable<OrderQueryObserverIdentityKey> Members

        public bool Equals(OrderQueryObserverIdentityKey other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The same filter with a different SortingOrder still yields false, so each sort
            // variant is a separate key.
            return OrdersFilterData.Equals(other.OrdersFilterData) && SortingCriterion == other.SortingCriterion &&
                   SortingOrder == other.SortingOrder;
        }

        #endregion
    }
}
