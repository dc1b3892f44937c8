using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
{
	/// <summary>
	/// This struct has custom Equals and GetHashCode methods that take into account whether the contained price is custom or market
	/// </summary>
	public struct PriceKey: IEquatable<PriceKey>
	{
		/// <summary>
		/// PriceValue and IsCustom are public writable fields; altering a key after it is stored in
		/// a hash-based collection changes its hash.
		/// </summary>
		public double PriceValue;

		public bool IsCustom;

		public PriceKey(double price, bool isCustom)
		{
			PriceValue = price;
			IsCustom = isCustom;
		}

		public static PriceKey GetMarketPrice(double price)
		{
			return new PriceKey
			       	{
			       		PriceValue = price,
			       		IsCustom = false
			       	};
		}

		public static PriceKey GetCustomPrice(double price)
		{
			return new PriceKey
			       	{
			       		PriceValue = price,
			       		IsCustom = true
			       	};
		}

		/// <summary>
		/// A custom and a market price with the same value are never equal. Prices are compared
		/// with DoubleUtility.Compare, not with ==.
		/// </summary>
		public bool Equals(PriceKey other)
		{
			return other.IsCustom == IsCustom && DoubleUtility.Compare(other.PriceValue, PriceValue) == 0;
		}

		public override bool Equals(object obj)
		{
			// Returns false for null or for any boxed value that is not a PriceKey.
			return obj is PriceKey && Equals((PriceKey)obj);
		}

		public override int GetHashCode()
		{
			var ret = HashCodeUtility.hash(HashCodeUtility.SEED, PriceValue);
			HashCodeUtility.hash(ret, IsCustom);
			return ret;
		}

		public override string ToString()
		{
			string type = IsCustom ? "custom" : "market";
			return $"{type} price: {PriceValue}";
		} // override ToString
	} // struct PriceKey
}
