/*
 * Immutable key over a single OrderFilterData, with equality, hash code and ToString all taken
 * from that filter alone. It has the same shape as AccountStatisticsObserverIdentityKey but is a
 * separate type, so the two never compare equal, even when they hold the same filter.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter.ObserverIdentityKeys
{
    internal sealed class OrdersStatusObserverIdentityKey : IEquatable<OrdersStatusObserverIdentityKey>
    {
        public OrdersStatusObserverIdentityKey(OrderFilterData ordersFilterData)
        {
            // EnsureArgumentNotNull supplies the stored value, and Equals relies on it being
            // non-null when it calls OrdersFilterData.Equals.
            OrdersFilterData = ordersFilterData.EnsureArgumentNotNull("orderFilterData");
        }

        public OrderFilterData OrdersFilterData { get; private set; }

        public override bool Equals(object other)
        {
            // A null argument or an argument of a different type casts to null and gives false.
            return Equals(other as OrdersStatusObserverIdentityKey);
        }

        public override int GetHashCode()
        {
            return HashCodeUtility.hash(HashCodeUtility.SEED, OrdersFilterData);
        }

        public override string ToString()
        {
            return (new ToStringUtility(typeof (OrdersStatusObserverIdentityKey))
                        .Append("OrdersFilter", OrdersFilterData)).ToString();
        }

        #region IEquatable<OrdersStatusObserverIdentityKey> Members

        public bool Equals(OrdersStatusObserverIdentityKey other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return OrdersFilterData.Equals(other.OrdersFilterData);
        }

        #endregion
    }
}
