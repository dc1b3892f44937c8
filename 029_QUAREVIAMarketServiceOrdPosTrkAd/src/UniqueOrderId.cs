/*
 * Identifies an order by a gateway account id plus a client order id. Equality and the hash use
 * both, so the same client id under two gateway accounts gives two distinct keys.
 */
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
	public sealed class UniqueOrderId
	{
		public UniqueOrderId(int gatewayAccountId, string clientOrderId)
		{
			GatewayAccountId = gatewayAccountId;
			ClientOrderId = clientOrderId;
		}

		public int GatewayAccountId { get; private set; }

		public string ClientOrderId { get; private set; }

		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			if (ReferenceEquals(this, obj)) return true;
			var other = obj as UniqueOrderId;
			if (other == null) return false;
			// Client ids are compared with string ==, which is ordinal and case-sensitive, so "a1"
			// and "A1" differ.
			return other.GatewayAccountId == GatewayAccountId && other.ClientOrderId == ClientOrderId;
		}

		public override int GetHashCode()
		{
			int hash = HashCodeUtility.SEED;
			hash = HashCodeUtility.hash(hash, GatewayAccountId);
			hash = HashCodeUtility.hash(hash, ClientOrderId);
			return hash;
		}

		public override string ToString()
		{
			return DumpToStringUtil.DumpPublicMembers(this);
		}
	}
}
