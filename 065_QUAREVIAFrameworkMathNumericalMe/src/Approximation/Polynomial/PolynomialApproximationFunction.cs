/*
 * Wraps an ordinary least-squares polynomial fit as an approximation function. It passes a shared
 * PolynomialBasis and a DegreeReceptiveErrorCalculator to ApproximationFunction with the flag
 * false. An instance is built from a normalizer and coefficients, or by reading a stream.
 * GetPolynomial hands the stored coefficients with Shift and Scale to Polynom.Transform.
 */
using System;
using System.IO;
using QUAREVIA.Framework.Math.NumericalMethods.Polynomials;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Polynomials;


namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.Polynomial
{
    internal sealed class PolynomialApproximationFunction : ApproximationFunction, IPolynomialApproximationFunction
    {
        /// <summary>
        /// PolynomialBasis has no fields, so one static instance serves every object.
        /// </summary>
        private static readonly IFunctionBasis _basis = new PolynomialBasis();
        private static readonly IApproximationErrorCalculator _errorCalculator =
                new DegreeReceptiveErrorCalculator();

        public PolynomialApproximationFunction(Normalizer normalizer, double[] coefs) :
            base(_basis, normalizer, coefs, false, _errorCalculator)
        {
        }

        public PolynomialApproximationFunction(Stream stream) :
            base(stream, _basis, false, _errorCalculator)
        {
        }

        /// <summary>
        /// This internal overload replaces the default error calculator.
        /// </summary>
        internal PolynomialApproximationFunction(Normalizer normalizer, double[] coefs,
                IApproximationErrorCalculator errorCalculator) :
            base(_basis, normalizer, coefs, false, errorCalculator)
        {
        }

        public IPolynomialFunction GetPolynomial()
        {
            // Coefs are stored for normalized x; Shift and Scale from the normalizer go to
            // Transform with them.
            return Polynom.Transform(new Polynom(Coefs), Shift, Scale);
        }

        public override ApproximationFunctionType GetApproximationFunctionType()
        {
            return ApproximationFunctionType.Polynomial;
        }

    }
}
