using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;

namespace QUAREVIA.Options.Service.VolatilityCalculators
{
	/// <summary>
	/// The class is for calculating Volatility curve based on Strike approximations.
	/// </summary>
	public sealed class SnapshotVolatilityCalculator
	{
		private IApproximation _approximation;
		private IDictionary<Strike, double> _strikeWeights;
		/// <summary>
		/// Every strike in a fitted list is expected to be non-null. The setter stores the caller's
		/// list by reference, and UpdateVolatilityPoint then changes it in place.
		/// </summary>
		private IList<VolatilityPoint> _volatilityPoints;

		/// <summary>
		/// Constructs a new instance of SnapshotVolatilityCalculator class
		/// </summary>
		/// <param name="approximation">Approximation to build Volatility curves.</param>
		public SnapshotVolatilityCalculator(IApproximation approximation)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(approximation,"approximation");

			_approximation = approximation;
			_volatilityPoints = new List<VolatilityPoint>();
		}

		/// <summary>
		/// Gets or sets approximation object for Volatility curves calculation.
		/// </summary>
		/// <value>Specific approximation object.</value>
		public IApproximation Approximation
		{
			get
			{
				return _approximation;
			}
			set
			{
				QUAREVIAUtils.VerifyArgumentNotNull(value, "approximation");

				_approximation = value;
			}
		}

		/// <summary>
		/// Gets or sets approximation weights by strike. Strikes without a weight get the default weight of 1.
		/// </summary>
		/// <value>Approximation weights by strike.</value>
		public IDictionary<Strike, double> StrikeWeights
		{
			get
			{
				return _strikeWeights;
			}
			set
			{
				// Only negative weights are rejected. Null is allowed and means every strike gets
				// the default weight.
				verifyWeights(value);
				_strikeWeights = value;
			}
		}

		/// <summary>
		/// Performs approximation of Volatility curves by Strike using barrier points as nodes of approximation. Each node is a pair of Strike and Volatility values.
		/// </summary>
		/// <returns>Approximation function of volatility curves by strike.</returns>
		public IFunction1D Calculate()
		{
			QUAREVIAUtils.Verify(_volatilityPoints.Count > 0, "Volatility points is not initialized.");

			double[] strikeValues = new double[_volatilityPoints.Count];
			double[] volatilityValues = new double[_volatilityPoints.Count];
			// Weights are aligned by index with the points, so node i is fitted with weight i.
			double[] strikeWeights = createsWeightsArray();

			//sets node values for approximation
			for (int i = 0; i < _volatilityPoints.Count; i++)
			{
				strikeValues[i] = _volatilityPoints[i].Strike;
				volatilityValues[i] = _volatilityPoints[i].Volatility;
			}

			//Calls approximation to get the result approximation curves
			return _approximation.Perform(strikeValues, volatilityValues, strikeWeights);
		}

		/// <summary>
		/// Sets a Volatility data for calculator barrier points. Note: All old data will be removed.
		/// </summary>
		/// <param name="volatilityPoints">Volatility data for calculator barrier points.</param>
		public void SetVolatilityPoints(IList<VolatilityPoint> volatilityPoints)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(volatilityPoints, "volatilityPoints");

			_volatilityPoints = volatilityPoints;
		}

		/// <summary>
		/// Updates an existing value and adds a new value.
		/// If existing value is not found it adds a new value.
		/// </summary>
		/// <param name="volatilityPoint">Volatility point.</param>
		public void UpdateVolatilityPoint(VolatilityPoint volatilityPoint)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(volatilityPoint,"volatilityPoint");


			for (int i = 0; i < _volatilityPoints.Count; i++)
			{
				if (_volatilityPoints[i].Strike.Equals(volatilityPoint.Strike))
				{
					// Strikes within the Strike tolerance are treated as the same strike and
					// replaced, so no duplicate node is added for them.
					_volatilityPoints[i] = volatilityPoint;
					return;
				}
			}

			_volatilityPoints.Add(volatilityPoint);
		}

		private double[] createsWeightsArray()
		{
			double defaultWeight = 1.0;
			double[] result = new double[_volatilityPoints.Count];

			// A null or empty map gives every node weight 1, which is the same as an unweighted
			// fit.
			if (_strikeWeights == null || _strikeWeights.Count == 0)
			{
				for (int i = 0; i < result.Length; i++)
				{
					result[i] = defaultWeight;
				}

				return result;
			}

			for (int i = 0; i < result.Length; i++)
			{
				// TryGetValue writes 0 on a miss, so the default weight must be assigned again
				// here.
				if (!_strikeWeights.TryGetValue(_volatilityPoints[i].Strike, out result[i]))
				{
					result[i] = defaultWeight;
				}
			}

			return result;
		}

		private static void verifyWeights(IDictionary<Strike, double> strikeWeights)
		{
			if (strikeWeights == null)
			{
				return;
			}

			foreach (double value in strikeWeights.Values)
			{
				QUAREVIAUtils.VerifyArgument(value >= 0, "A collection of weights contains a negative item.");
			}
		}
	}
}
