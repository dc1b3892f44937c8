/*
 * Wraps one OrderFilterData in an immutable key whose equality and hash code both come from that
 * filter alone, so two keys built from equal filters can stand in for each other as dictionary or
 * set keys. The property has a private setter, so the hash cannot change after construction.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter.ObserverIdentityKeys
{
    internal sealed class AccountStatisticsObserverIdentityKey : IEquatable<AccountStatisticsObserverIdentityKey>
    {
        public AccountStatisticsObserverIdentityKey(OrderFilterData orderFilterData)
        {
            // The stored value comes from EnsureArgumentNotNull, and Equals later calls
            // OrdersFilterData.Equals with no null check of its own.
            OrdersFilterData = orderFilterData.EnsureArgumentNotNull("ordersFilter");
        }

        public OrderFilterData OrdersFilterData { get; private set; }

        public override bool Equals(object other)
        {
            // The as cast turns null or any other type into null, which the typed overload answers
            // with false.
            return Equals(other as AccountStatisticsObserverIdentityKey);
        }

        public override int GetHashCode()
        {
            return HashCodeUtility.hash(HashCodeUtility.SEED, OrdersFilterData);
        }

        public override string ToString()
        {
            return (new ToStringUtility(typeof (AccountStatisticsObserverIdentityKey))
                        .Append("OrdersFilter", OrdersFilterData)).ToString();
        }

        #region IEquatable<AccountStatisticsObserverIdentityKey> Members

        public bool Equals(AccountStatisticsObserverIdentityKey other)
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
