using System;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.Hyperbolic
{
	/// <summary>
	/// Approximates function of form y = a_0/x^0 + a_1/x^1 + a_2/x^2 + ... + a_n/x^n,
	/// where a_i is approximation coefficient
	/// </summary>
	/// <b>Note:</b> 	
	/// Approximation function does not handle approximation interval containing 0. 
	/// In this case <see cref="System.ArgumentException" /> is thrown.
	/// <example>
	/// Single hyperbolic approximation with approximation interval[2,3].
	/// There are 5 known data points that describe some interpolation function,
	/// polynomial 1/x^3 + 2/x+3 in our example,
	/// we want to build a polynomial approximation of this function,
	/// which will be as close as possible to the function on approximation interval [2; 3]
	/// <code>
	/// approximation.AddApproximationData(new [] { 2, 2.25, 2.5, 2.75, 3 }, 
	/// 	new [] { 1/8 + 2/2    + 3, 
	/// 			 1/11.25 + 2/2.25 + 3, 
	/// 			 1/15.6 + 2/2.5   + 3, 
	/// 			 1/20 + 2/2.75    + 3, 
	/// 			 1/25 + 2/3       + 3 });
	///	var process = approximation.CreateApproximationProcess();
	///	var function = process.CreateApproximationFunction();
	/// </code>
	/// The <paramref name="function"/> is an instance of <see cref="HyperbolicApproximationFunction"/> -
	/// the reciprocal polynomial approximation of <b>y = 1/8 + 1/(1.125) + 3</b>
	/// </example>
	/// <seealso cref="BaseApproximation"/>
	/// <seealso cref="IApproximation"/>
	public sealed class HyperbolicApproximation : BaseApproximation
	{
		/// <summary>
		/// The basis is stateless, so a single static instance is shared by all approximations.
		/// </summary>
		private static readonly HyperbolicBasis _basis = new HyperbolicBasis();
		/// <summary>
		/// The default interval [3, 4] does not contain 0, so the reciprocal terms stay finite
		/// after normalization.
		/// </summary>
		private static readonly Interval _defaultNormalizationInterval = new Interval(3, 4);

		/// <summary> 
		/// Initializes a new instance of HyperbolicApproximation class 
		/// with the specified degree of the approximation of the function
		/// </summary>
		/// <param name="degree">Degree of the approximation function. 
		/// This value is an upper bound on the sum of the function arguments powers.</param>        
		/// <exception cref="ArgumentOutOfRangeException">Approximation degree must be greater than 0</exception>
		public HyperbolicApproximation(uint degree) : base(degree, _basis, _defaultNormalizationInterval)
		{
		}

		/// <summary> 
		/// Initializes a new instance of HyperbolicApproximation class 
		/// with the specified degree of the approximation of the function
		/// </summary>
		/// <param name="degree">Degree of the approximation function. 
		/// This value is an upper bound on the sum of the function arguments powers.</param>        
		/// <param name="normalizationInterval">Normalization interval should not contain 0</param>
		/// <exception cref="ArgumentOutOfRangeException">Approximation degree must be greater than 0</exception>
		public HyperbolicApproximation(uint degree, Interval normalizationInterval) : base(degree, _basis, _defaultNormalizationInterval)
		{
			// Passes the default interval to the base constructor and then replaces it. The check
			// must run first so that an interval containing 0 throws before it is stored.
			verifyNormalizationInterval(normalizationInterval);
			NormalizationInterval = normalizationInterval;
		}

		#region Override of the BaseApproximation
		/// <summary>
		/// The coefficients are interpreted in the hyperbolic basis, y = Σ a_i / x^i.
		/// </summary>
		internal override IApproximationFunction CreateFunction(Normalizer normalizer, double[] coefs)
		{
			return new HyperbolicApproximationFunction(normalizer, coefs);
		}
		#endregion

		#region Normalization interval verification
		private static void verifyNormalizationInterval(Interval normalizationInterval)
		{
			if (normalizationInterval.Contains(0))
			{
				throw new ArgumentException("Normalizing interval shall not contain 0.");
			}
		}
		#endregion
	}
}
