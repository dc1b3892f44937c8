using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace QUAREVIA.Trading.Parameters.Spread
{
	/// <summary>
	/// The legs of a spread model, with the questions the model and its dialog ask of them.
	/// </summary>
	[DebuggerDisplay("Count = {Count}")]
	public class LegCollection : LegCollectionBase<Leg>
	{
		public LegCollection()
		{
		}

		public LegCollection(IEnumerable<Leg> legs)
			: base(legs)
		{
		}

		/// <summary>
		/// Number of legs whose <see cref="Leg.Working"/> is true.
		/// </summary>
		public int CalculateWorkingLegsCount()
		{
			return this.Count(leg => leg.Working);
		}

		/// <summary>
		/// Whether a leg watches a fill-and-kill or fill-or-kill order type.
		/// </summary>
		public bool HasFillKillLeg()
		{
			return this.Any(leg => leg.IsWatchedOrderTypeFillKill);
		}

		/// <summary>
		/// Whether a leg has a size that is not a whole number of lots.
		/// </summary>
		public bool HasFractionalLeg()
		{
			return this.Any(leg => leg.Size != Math.Floor(leg.Size));
		}

		/// <summary>
		/// Lots of the working leg that one lot of <paramref name="leg"/> stands against, with the
		/// leg sizes rounded by <paramref name="roundingMode"/>: the fill of the working leg that
		/// makes 100% of <see cref="Leg.ProportionAdjustment"/>. The working leg is the only working
		/// leg other than <paramref name="leg"/>, or the other leg of a two-leg spread. The ratio is
		/// not a number when there is no such leg, and infinite when <paramref name="leg"/> rounds
		/// to zero lots.
		/// </summary>
		public double CalculateProportionAdjustmentRatio(Leg leg, RoundingMode roundingMode)
		{
			var others = this.Where(other => !ReferenceEquals(other, leg)).ToList();
			var working = others.Where(other => other.Working).ToList();

			Leg reference;
			if (working.Count == 1)
				reference = working[0];
			else if (Count == 2 && others.Count == 1)
				reference = others[0];
			else
				return double.NaN;

			return (double)reference.GetSizeRounded(roundingMode) / leg.GetSizeRounded(roundingMode);
		}
	}
}
