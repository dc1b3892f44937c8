/*
 * Represents a fitted Chebyshev-series approximation. The base ApproximationFunction evaluates it
 * through ChebyshevBasis and measures fit error through DegreeReceptiveErrorCalculator, and this
 * class adds conversion to an ordinary power-form polynomial. Instances are built either from
 * coefficients plus a normalizer or from a stream.
 */
using System.Collections.Generic;
using System.IO;
using QUAREVIA.Framework.Math.NumericalMethods.Polynomials;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Polynomials;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.Chebyshev
{
    internal sealed class ChebyshevApproximationFunction : ApproximationFunction, IPolynomialApproximationFunction
    {
        #region Statics
        /// <summary>
        /// Both are shared by every instance; the internal constructor can substitute a different
        /// error calculator for the default one.
        /// </summary>
        private static readonly IFunctionBasis _basis = new ChebyshevBasis();
        private static readonly IApproximationErrorCalculator _errorCalculator = new DegreeReceptiveErrorCalculator();
        #endregion

        /// <summary>
        /// Initializes a new instance of ChebyshevApproximationFunction class 
        /// </summary>
        public ChebyshevApproximationFunction(Normalizer normalizer, double[] coefs)
            : base(_basis, normalizer, coefs, false, _errorCalculator)
        {}

        public ChebyshevApproximationFunction(Stream stream)
            : base(stream, _basis, false, _errorCalculator)
        {}

        /// <summary>
        /// Initializes a new instance of ChebyshevApproximationFunction class 
        /// </summary>
        internal ChebyshevApproximationFunction(Normalizer normalizer, double[] coefs, IApproximationErrorCalculator errorCalculator)
            : base(_basis, normalizer, coefs, false, errorCalculator)
        {}

        #region Implementation of IPolynomialApproximationFunction

        public IPolynomialFunction GetPolynomial()
        {
            // Builds one Chebyshev polynomial per coefficient and forms the coefficient-weighted
            // sum in power form. Polynom.Transform then applies the base class's Shift and Scale
            // to that sum.
            IList<Polynom> series = ChebyshevPolynomSeries.GetSeries((uint)Coefs.Length);
            return Polynom.Transform(ChebyshevPolynomSeries.BuildPolynomThroughChebyshevCoefs(Coefs, series), Shift, Scale);
        }
        #endregion

        #region Override of ApproximationFunction

        public override ApproximationFunctionType GetApproximationFunctionType()
        {
            return ApproximationFunctionType.Chebyshev;
        }
        #endregion
    }
}
