/*
 * Wraps an integer strike together with its invariant-culture text, so -5 always formats as "-5"
 * whatever the user's locale. Equality and hashing use only the number, so it can serve as a
 * dictionary key.
 */
using System;
using System.Globalization;

namespace QUAREVIA.Options.OptionWindow.Domain
{
	internal sealed class StrikeSpecification : IEquatable<StrikeSpecification>
	{
		public StrikeSpecification(int strike)
		{
			Strike = strike;
			FormattedStrike = strike.ToString(CultureInfo.InvariantCulture);
		}

		public int Strike { get; private set; }

		public string FormattedStrike { get; private set; }

		#region IEquatable

		public bool Equals(StrikeSpecification other)
		{
			if ((other == null))
				return false;

			if (ReferenceEquals(this, other))
				return true;

			return Strike == other.Strike;
		}

		#endregion IEquatable

		#region Object overrides

		public override bool Equals(object obj)
		{
			return Equals(obj as StrikeSpecification);
		}

		public override int GetHashCode()
		{
			return Strike.GetHashCode();
		}

		#endregion Object overrides
	}
}
