using System.IO;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.Exponential
{
    internal sealed class ExponentialApproximationFunction : ApproximationFunction
    {
        #region Basis and error calculator
        private static readonly IFunctionBasis _basis = new ExponentialBasis();
        private static readonly IApproximationErrorCalculator _errorCalculator = new DegreeReceptiveErrorCalculator();
        #endregion

        /// <summary>
        /// Initializes a new instance of ExponentialApproximationFunction class
        /// </summary>
        public ExponentialApproximationFunction(Normalizer normalizer, double[] coefs)
            : base(_basis, normalizer, coefs, false, _errorCalculator)
        { }

        /// <summary>
        /// Initializes a new instance of ExponentialApproximationFunction class with the specified stream
        /// </summary>
        public ExponentialApproximationFunction(Stream stream): base(stream, _basis, false, _errorCalculator)
        { }

        /// <summary>
        /// Initializes a new instance of ExponentialApproximationFunction class with the specified error calculator
        /// </summary>
        internal ExponentialApproximationFunction(Normalizer normalizer, double[] coefs, IApproximationErrorCalculator errorCalculator)
            : base(_basis, normalizer, coefs, false, errorCalculator)
        { }

        #region Override of ApproximationFunction

        public override ApproximationFunctionType GetApproximationFunctionType()
        {
            return ApproximationFunctionType.Exponential;
        }
        #endregion
    }
}
