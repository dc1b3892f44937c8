/*
 * Gives a volatility curve by strike that blends a fixed settlement curve with an optional current
 * curve. Settlement points are fixed at construction, while current points and their tick volumes
 * can be replaced or updated one at a time. Every change clears the cached curve it affects, and
 * Calculate rebuilds any missing curve before returning a BourtovVolatilityFunction shifted by how
 * far the underlying has moved since settlement.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;

namespace QUAREVIA.Options.Service.VolatilityCalculators
{
	public sealed class BourtovVolatilityCalculator
	{
		/// <summary>
		/// Per-strike volumes that become blend weights. Invalidation swaps in an empty dictionary,
		/// so single-point updates can always write into it.
		/// </summary>
		private IDictionary<Strike, double> _tickVolumes;
		private readonly double _underlyingSettlement;
		private readonly SnapshotVolatilityCalculator _calculatorOfSettlementCurve;
		private readonly SnapshotVolatilityCalculator _calculatorOfCurrentCurve;
		/// <summary>
		/// Cached curves; null means the next Calculate rebuilds them from their calculators.
		/// </summary>
		private IFunction1D _settlementCurve;
		private IFunction1D _currentCurve;
		/// <summary>
		/// False until current points are supplied, so Calculate then builds only the settlement
		/// curve.
		/// </summary>
		private bool _isCurrentCurveUsed;

		public BourtovVolatilityCalculator(IList<VolatilityPoint> settlementVolatilityPoints, double underlyingSettlement, IApproximation approximation)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(approximation, "approximation");
			QUAREVIAUtils.VerifyArgumentNotNull(settlementVolatilityPoints, "settlementVolatilityPoints");
			QUAREVIAUtils.VerifyArgument(settlementVolatilityPoints.Count > 0, "A number of Volatility points should be greater than 0.");

			_calculatorOfSettlementCurve = new SnapshotVolatilityCalculator(approximation);
			_calculatorOfSettlementCurve.SetVolatilityPoints(settlementVolatilityPoints);
			_settlementCurve = null;

			_calculatorOfCurrentCurve = new SnapshotVolatilityCalculator(approximation);
			// Starts with the current curve disabled and an empty volume map.
			InvalidateCurrentVolatilityPoints();

			_underlyingSettlement = underlyingSettlement;
		}

		public IApproximation Approximation
		{
			get { return _calculatorOfCurrentCurve.Approximation; }
			set
			{
				_calculatorOfSettlementCurve.Approximation = value;
				_calculatorOfCurrentCurve.Approximation = value;
				// Both caches are cleared so the next Calculate rebuilds both curves with the new
				// approximation.
				_settlementCurve = null;
				_currentCurve = null;
			}
		}

		public IFunction1D Calculate(double currentUnderlyingPrice)
		{
			updateCurves();

			QUAREVIAUtils.Verify(_currentCurve != null || _settlementCurve != null, "There are no Volatility points for approximation.");

			// The shift is the underlying's move since settlement: price 105 against settlement
			// 100 gives 5.
			return new BourtovVolatilityFunction(_currentCurve, _settlementCurve, _tickVolumes, currentUnderlyingPrice - _underlyingSettlement);
		}

		public void SetCurrentVolatilityPoints(IList<VolatilityPoint> currentVolatilityPoints, IDictionary<Strike, double> tickVolumes)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(currentVolatilityPoints, "currentVolatilityPoints");
			QUAREVIAUtils.VerifyArgumentNotNull(tickVolumes, "tickVolumes");

			// Empty points or volumes disable the current curve instead of building it from
			// nothing.
			if (currentVolatilityPoints.Count == 0 || tickVolumes.Count == 0)
			{
				InvalidateCurrentVolatilityPoints();
				return;
			}

			_calculatorOfCurrentCurve.SetVolatilityPoints(currentVolatilityPoints);
			_tickVolumes = tickVolumes;

			_isCurrentCurveUsed = true;
			_currentCurve = null;
		}

		public void UpdateCurrentVolatilityPoint(VolatilityPoint currentVolatilityPoint, double tickVolume)
		{
			_calculatorOfCurrentCurve.UpdateVolatilityPoint(currentVolatilityPoint);
			_tickVolumes[currentVolatilityPoint.Strike] = tickVolume;

			_isCurrentCurveUsed = true;
			_currentCurve = null;
		}

		public void InvalidateCurrentVolatilityPoints()
		{
			_isCurrentCurveUsed = false;
			_tickVolumes = new Dictionary<Strike, double>();
			_currentCurve = null;
		}

		private void updateCurves()
		{
			if (_settlementCurve == null)
			{
				_settlementCurve = _calculatorOfSettlementCurve.Calculate();
			}

			// The current curve is rebuilt only while enabled, so after invalidation the result
			// falls back to the settlement curve alone.
			if (_currentCurve == null && _isCurrentCurveUsed)
			{
				_currentCurve = _calculatorOfCurrentCurve.Calculate();
			}
		}
	}
}
