using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Options.Service.VolatilityCalculators
{
	/// <summary>
	/// The class represents Strike.
	/// </summary>
	public sealed class Strike
	{
		/// <summary>
		/// Strikes that differ by less than this amount compare as equal.
		/// </summary>
		private const double EPSILON = 0.000001;

		private double _value;

		/// <summary>
		/// Gets or sets the strike value.
		/// </summary>
		public double Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}

		/// <summary>
		/// Constructs a new instance of the <see cref="Strike"/> class.
		/// </summary>
		/// <param name="value">The strike value.</param>
		public Strike(double value)
		{
			_value = value;
		}

		/// <summary>
		/// Implicitly converts the <see cref="QUAREVIA.Options.Service.VolatilityCalculators.Strike"/> into the <see cref="System.Double"/>.
		/// </summary>
		/// <param name="strike">The strikle value.</param>
		/// <returns>The double value.</returns>
		public static implicit operator Double(Strike strike)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(strike, "strike");
			return strike.Value;
		}

		/// <summary>
		/// Implicitly converts the <see cref="System.Double"/> into the <see cref="QUAREVIA.Options.Service.VolatilityCalculators.Strike"/>.
		/// </summary>
		/// <param name="strike">The strikle value.</param>
		/// <returns>The strike value.</returns>
		public static implicit operator Strike(double strike)
		{
			return new Strike(strike);
		}

		/// <summary>
		/// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
		/// </summary>
		/// <returns>A hash code for the current <see cref="T:System.Object"/>.</returns>
		public override Int32 GetHashCode()
		{
			// The hash buckets the value in steps of EPSILON, for example 2.5 becomes 2500000. Two
			// values that Equals treats as equal can still fall either side of a bucket edge and
			// get different hashes, so dictionary lookups work reliably only for values that are
			// exactly the same.
			return HashCodeUtility.hash(HashCodeUtility.SEED, (int)(Value / EPSILON));
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>
		/// true if the specified object  is equal to the current object; otherwise, false.
		/// </returns>
		/// <param name="obj">The object to compare with the current object. </param>
		public override bool Equals(object obj)
		{
			Strike strike = obj as Strike;
			// Equality uses a tolerance, so it is not transitive. Equals and GetHashCode are
			// overridden but the == operator is not, so == still compares references.
			if (strike == null || DoubleUtility.Compare(this.Value, strike.Value, EPSILON) != 0)
			{
				return false;
			}

			return true;
		}
	}
}
