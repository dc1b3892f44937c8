/*
 * Wraps a fitted nonnegative polynomial as an approximation function. It passes a shared
 * PolynomialBasis and a root-mean-square error calculator to ApproximationFunction with the flag
 * false. An instance is built either from a normalizer and coefficients or by reading a stream.
 * GetPolynomial rebuilds a Polynom from the stored coefficients and hands it, with Shift and
 * Scale, to Polynom.Transform.
 */
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.Polynomial;
using QUAREVIA.Framework.Math.NumericalMethods.Polynomials;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Polynomials;
using System;
using System.IO;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial
{
    internal class NonnegativePolynomialApproximationFunction : ApproximationFunction,
            IPolynomialApproximationFunction
    {
        private static readonly IFunctionBasis _basis = new PolynomialBasis();
        private static readonly IApproximationErrorCalculator _errorCalculator =
                new RootMeanSquareErrorCalculator();

        public NonnegativePolynomialApproximationFunction(Normalizer normalizer, double[] coefs) :
            base(_basis, normalizer, coefs, false, _errorCalculator)
        {
        }

        public NonnegativePolynomialApproximationFunction(Stream stream) :
            base(stream, _basis, false, _errorCalculator)
        {
        }

        /// <summary>
        /// This internal overload lets a caller supply its own error calculator in place of the RMS
        /// one.
        /// </summary>
        internal NonnegativePolynomialApproximationFunction(Normalizer normalizer, double[] coefs,
                IApproximationErrorCalculator errorCalculator) :
            base(_basis, normalizer, coefs, false, errorCalculator)
        {
        }

        public IPolynomialFunction GetPolynomial()
        {
            // Coefs are stored for normalized x; Transform receives the normalizer's Shift and
            // Scale along with them.
            return Polynom.Transform(new Polynom(Coefs), Shift, Scale);
        }

        public override ApproximationFunctionType GetApproximationFunctionType()
        {
            return ApproximationFunctionType.Nonnegative;
        }
    }
}
