/*
 * Wraps an OrderFilterData as a key whose equality and hash both come from that filter, so keys
 * built from equal filters match. Equality returns false for null, true for the same instance, and
 * otherwise defers to OrderFilterData.Equals.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using System;

namespace QUAREVIA.Market.Service.TradingComponents.OrderProvider
{
	internal sealed class WorkingOrderObserverIdentityKey : IEquatable<WorkingOrderObserverIdentityKey>
	{
		public WorkingOrderObserverIdentityKey(OrderFilterData orderFilterData)
		{
			// Rejecting null here lets Equals call OrderFilterData.Equals without a null check.
			OrderFilterData = QUAREVIAUtils.EnsureArgumentNotNull(orderFilterData, "orderFilterData");
		}
		public OrderFilterData OrderFilterData { get; private set; }
		public override bool Equals(object other)
		{
			// Objects of any other type cast to null and therefore compare unequal.
			return Equals(other as WorkingOrderObserverIdentityKey);
		}
		public override int GetHashCode()
		{
			return HashCodeUtility.hash(HashCodeUtility.SEED, OrderFilterData);
		}
		public override string ToString()
		{
			return new ToStringUtility(typeof(WorkingOrderObserverIdentityKey))
				.Append(nameof(OrderFilterData), OrderFilterData).ToString();
		}

		public bool Equals(WorkingOrderObserverIdentityKey other)
		{
			if (null == other)
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			return OrderFilterData.Equals(other.OrderFilterData);
		}
	}
}
