/*
 * Evaluates a blended volatility at strike x from a snapshot curve and a settlement curve read at
 * x minus a shift. If only one curve is present, its value is returned directly. With both
 * present, the strike's snapshot volume v sets the weights: v/(v+1) for the snapshot value and
 * 1/(v+1) for the settlement value. For example, v = 3 gives 0.75 and 0.25. A strike with no
 * volume entry uses the settlement value alone.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Options.Service.VolatilityCalculators
{
	internal sealed class BourtovVolatilityFunction : IFunction1D
	{
		private readonly IFunction1D _snapshotApproximation;
		private readonly IFunction1D _settlementApproximation;
		private readonly IDictionary<Strike, double> _snapshotMagnitude;
		private readonly double _settlementCurveShift;

		internal BourtovVolatilityFunction(IFunction1D snapshotApproximation, IFunction1D settlementApproximation, IDictionary<Strike, double> snapshotMagnitude, double settlementCurveShift)
		{
			QUAREVIAUtils.VerifyArgument(snapshotApproximation != null || settlementApproximation != null, "Snapshot approximation function and settlement approximation function cannot be null together.");
			QUAREVIAUtils.VerifyArgument(snapshotApproximation == null || snapshotMagnitude != null, "'snapshotMagnitude' can't be null if snapshot approximation function is specified.");
			_snapshotApproximation = snapshotApproximation;
			_settlementApproximation = settlementApproximation;
			_snapshotMagnitude = snapshotMagnitude;
			_settlementCurveShift = settlementCurveShift;
		}

		public double CalculateValue(double x)
		{
			double volatility_1 = 0;
			double volatility_2 = 0;

			if (_snapshotApproximation != null)
			{
				volatility_2 = _snapshotApproximation.CalculateValue(x);
				if (_settlementApproximation == null)
				{
					return volatility_2;
				}
			}

			if (_settlementApproximation != null)
			{
				// Shifting by the underlying's move reads the settlement curve at the equivalent
				// strike: with shift 5, strike 110 reads 105.
				volatility_1 = _settlementApproximation.CalculateValue(x - _settlementCurveShift);
				if (_snapshotApproximation == null)
				{
					return volatility_1;
				}
			}

			double volumeMagnitude = 0, weight_1 = 1.0, weight_2 = 0.0;

			// The strike lookup matches keys within Strike's tolerance; a missing key leaves
			// weights 1 and 0.
			if (_snapshotMagnitude.TryGetValue((Strike)x, out volumeMagnitude))
			{
				weight_2 = volumeMagnitude / (volumeMagnitude + 1);
				weight_1 = 1 / (volumeMagnitude + 1);
			}

			return weight_2 * volatility_2 + weight_1 * volatility_1;
		}
	}
}
