/*
 * Value object for an order duration plus two options: a native iceberg flag and a fill policy.
 * Each constructor sets at most one option, and the other keeps false or the OrderFillPolicy
 * default.
 */
using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
	public sealed class OrderDurationAndFillPolicy : IEquatable<OrderDurationAndFillPolicy>
	{
		public OrderDurationAndFillPolicy(OrderDuration duration) : this(duration, false)
		{
		}

		public OrderDurationAndFillPolicy(OrderDuration duration, bool isNativeIceberg)
		{
			Duration = duration;
			IsNativeIceberg = isNativeIceberg;
		}

		/// <summary>
		/// Chains to the two-argument constructor, so IsNativeIceberg is always false when a fill
		/// policy is given; no constructor accepts both.
		/// </summary>
		public OrderDurationAndFillPolicy(OrderDuration duration, OrderFillPolicy fillPolicy) : this(duration, false)
		{
			_fillPolicy = fillPolicy;
		}

		/// <summary>Fill policy besides the duration; part of equality (032's menu tells Day from Day fill-or-kill).</summary>
		private readonly OrderFillPolicy _fillPolicy;

		public OrderDuration Duration { get; private set; }

		public bool IsNativeIceberg { get; private set; }

		public bool Equals(OrderDurationAndFillPolicy other)
		{
			if (other == null)
				return false;

			// Every field takes part, matching the hash below.
			return Duration == other.Duration && IsNativeIceberg == other.IsNativeIceberg && _fillPolicy == other._fillPolicy;
		}

		public override bool Equals(object obj)
		{
			// The reference shortcut is here only; the typed Equals goes straight to comparing
			// fields.
			if (ReferenceEquals(this, obj))
				return true;
			return Equals(obj as OrderDurationAndFillPolicy);
		}

		public override int GetHashCode()
		{
			int hash = HashCodeUtility.SEED;
			hash = HashCodeUtility.hash(hash, Duration);
			hash = HashCodeUtility.hash(hash, IsNativeIceberg);
			hash = HashCodeUtility.hash(hash, _fillPolicy);
			return hash;
		}
	}
}
