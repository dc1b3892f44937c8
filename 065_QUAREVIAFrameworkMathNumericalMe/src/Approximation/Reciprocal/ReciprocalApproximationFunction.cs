/*
 * Wraps a reciprocal fit as an approximation function. It passes a HyperbolicBasis and the flag
 * true to ApproximationFunction. The error calculator is a DegreeReceptiveErrorCalculator unless
 * the internal constructor supplies another. An instance is created from a normalizer and
 * coefficients or read from a stream.
 */
using System;
using System.IO;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.Hyperbolic;
using QUAREVIA.Framework.Math.NumericalMethodsContract;


namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.Reciprocal
{
    internal sealed class ReciprocalApproximationFunction : ApproximationFunction
    {
        public ReciprocalApproximationFunction(Normalizer normalizer, double[] coefs) :
            base(_basis, normalizer, coefs, true, _errorCalculator)
        {
        }

        public ReciprocalApproximationFunction(Stream stream) :
            base(stream, _basis, true, _errorCalculator)
        {
        }

        /// <summary>
        /// This internal overload replaces the default error calculator.
        /// </summary>
        internal ReciprocalApproximationFunction(Normalizer normalizer, double[] coefs,
                IApproximationErrorCalculator errorCalculator) :
            base(_basis, normalizer, coefs, true, errorCalculator)
        {
        }

        public override ApproximationFunctionType GetApproximationFunctionType()
        {
            return ApproximationFunctionType.Reciprocal;
        }

        /// <summary>
        /// These static fields are initialized before any constructor runs, so the base
        /// constructors always receive non-null instances.
        /// </summary>
        private static readonly IFunctionBasis _basis = new HyperbolicBasis();
        private static readonly IApproximationErrorCalculator _errorCalculator =
                new DegreeReceptiveErrorCalculator();
    }
}
