using System.IO;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.Hyperbolic
{
    /// <summary>
    /// <see cref="HyperbolicApproximationFunction"/> is an approximated function, 
    /// that was previously created with <see cref="HyperbolicApproximation"/>.
    /// <seealso cref="ApproximationFunction"/>
    /// </summary>
    internal sealed class HyperbolicApproximationFunction : ApproximationFunction
    {
        #region Basis and error calculator
        /// <summary>
        /// This basis must be the same kind as the one used to fit the coefficients, or evaluating
        /// the function gives wrong results.
        /// </summary>
        private static readonly IFunctionBasis _basis = new HyperbolicBasis();
        /// <summary>
        /// The stream constructor shares this calculator. The internal constructor lets callers
        /// substitute a different one.
        /// </summary>
        private static readonly IApproximationErrorCalculator _errorCalculator = new DegreeReceptiveErrorCalculator();
        #endregion

        /// <summary> 
        /// Initializes a new instance of HyperbolicApproximationFunction class
        /// </summary>
        public HyperbolicApproximationFunction(Normalizer normalizer, double[] coefs)
            : base(_basis, normalizer, coefs, false, _errorCalculator)
        { }

        /// <summary> 
        /// Initializes a new instance of HyperbolicApproximationFunction class with specified stream
        /// </summary>
        public HyperbolicApproximationFunction(Stream stream)
            : base(stream, _basis, false, _errorCalculator)
        { }

        /// <summary> 
        /// Initializes a new instance of HyperbolicApproximationFunction class
        /// </summary>
        internal HyperbolicApproximationFunction(Normalizer normalizer, double[] coefs, IApproximationErrorCalculator errorCalculator)
            : base(_basis, normalizer, coefs, false, errorCalculator)
        { }

        #region Override of ApproximationFunction

        public override ApproximationFunctionType GetApproximationFunctionType()
        {
            return ApproximationFunctionType.Hyperbolic;
        }

        #endregion
    }
}
