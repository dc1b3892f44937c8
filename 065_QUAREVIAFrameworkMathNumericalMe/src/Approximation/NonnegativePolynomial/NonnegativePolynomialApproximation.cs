using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.Chebyshev;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial;
using QUAREVIA.Framework.Math.NumericalMethods.Approximation.Polynomial;
using QUAREVIA.Framework.Math.NumericalMethods.Polynomials;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial
{
    /// <summary>
    /// Class is actual implementation of approximation by non negative polynomials.
    /// 
    /// Explanation.
    /// 
    /// In order to be calculated with approximation, function should meet Kuhn–Tucker conditions.
    /// That means, that function with such type of approximation should be presented in form:
    /// y (x) = m(x) * (m0(x))^2), where m(x) - is some polynomial that describes dependency to approximating
    /// function with non negative coefficients,
    /// and m0(x) - is any polynomial that has no real roots.
    /// 
    /// For polynomials belonging to above mentioned form the problem of approximation can be solved using
    /// linear approximation of m(x) =  m0(x) as arbitrary polynomial.
    /// So the whole problem is converted to situation with many approximations for fixed degree of polynomial m0(x).
    /// From all available solutions kind of Least Square approximation shall be found as a result of approximation
    /// by functions using non negative polynomial approximation.
    /// </summary>
    public sealed class NonnegativePolynomialApproximation : IApproximation
    {
        /// <summary>
        /// Obtains minimum of root mean square error for set of parameters.
        /// </summary>
        /// <param name="func">The target approximation function.</param>
        /// <param name="x">The argument values.</param>
        /// <param name="y">The function values.</param>
        /// <param name="w">The weights of nodes.</param>
        /// <returns>Minimum of root square error.</returns>
        internal static double MinSquareError(IApproximationFunction func, double[] x, double[] y, double[] w)
        {
            // Delegates to one shared static calculator, so every candidate fit in Perform is
            // scored by the same root mean square rule and the comparisons between them stay
            // consistent.
            return errorCalculator.Calculate(func, x, y, w);
        }

        /// <summary>
        /// Defines the highest possible degree of approximating polynom.
        /// </summary>
        public const int MAX_APPROXIMATION_DEGREE = 5;

        /// <summary>
        /// Constructor for the NonnegativePolynomialApproximation class.
        /// </summary>
        /// <param name="degree">Degree of approximating polynom.</param>
        /// <param name="approximationInterval">Data interval.</param>
        public NonnegativePolynomialApproximation(uint degree, Interval approximationInterval)
        {
            ApproximationInterval = approximationInterval;
            Degree = degree;
            // All fitting and the nonnegativity checks run on the normalized interval [-1, 1], so
            // roots, maxima and Chebyshev values are always taken there, never on the caller's
            // interval.
            _normalizationInterval = new Interval(-1, 1);
            _basis = new ChebyshevBasis();
        }

        /// <summary>
        /// Approximates function by constrained polynom.
        /// </summary>
        /// <param name="x">Array of argument values. Should contain Degree.HighLimit + 1 items (or more). Shall be within interval of approximation</param>
        /// <param name="y">Array of function values. Is considered as subset of x, i.e. argument set shall contain x - y.Length subsequence elements. Total number of elements shall be same as in argument set.</param>
        /// <param name="w">Array of weights of observations.</param>
        /// <returns>Approximation of function represented as polynomial.</returns>
        public IApproximationFunction Perform(double[] x, double[] y, double[] w)
        {
            // Data and interval checks run before any fitting, so bad input fails here and not
            // partway through the degree loop.
            ApproximationHelper.VerifyApproximatingData(x, y, w);
            verifyNodesWithinApproximationInterval(x);

            // The same normalizer maps the nodes now and is later handed to every result function,
            // so a returned function takes raw x and maps it itself.
            Normalizer normalizer = new Normalizer(_approximationInterval, _normalizationInterval);
            double[] normalizedNodes = normalizer.Perform(x);

            // CALCULATE APPROXIMATION WITHOUT CONSTRAINS
            PolynomialApproximation unconstrainedApproximation = new PolynomialApproximation(0);
            // The degree-0 fit is the fallback answer and sets the error that every higher-degree
            // candidate has to beat.
            IApproximationFunction function = unconstrainedApproximation.Perform(x, y, w);

            // CALCULATE APPROXIMATION IN STANDART FORM
            function = new NonnegativePolynomialApproximationFunction(new Normalizer(function.Scale, function.Shift), function.Coefs);

            // A negative constant cannot be a nonnegative fit, so it is replaced by the zero
            // function; for example, a fitted constant of -0.3 becomes 0.
            if (function.Coefs[0] < 0)
            {
                function.SetData(new double[1], 0, 1);
            }

            // A candidate is accepted only if its error is strictly below this baseline.
            double currSquareError = MinSquareError(function, x, y, w);

            // The loop counts down from Degree to 1 and returns the first acceptable candidate, so
            // higher degrees win when they succeed. Degree is unsigned, so the loop condition must
            // stay at >= 1; letting it reach 0 and decrement would wrap around. With Degree 0 the
            // loop never runs and the degree-0 result is returned.
            for (uint currDegree = Degree; currDegree >= 1; currDegree--)
            {
                // CALCULATE APPROXIMATING FUNCTION WITHOUT CONSTRAINS
                double[] chebyshevCoefs = Fitting.Perform(
                    _basis, normalizedNodes, y, w, currDegree, new LeastSquares());

                // BUILD APPROXIMATING POLYNOM
                Polynom unconstrainedPolynom = ChebyshevPolynomSeries.BuildPolynomThroughChebyshevCoefs(
                    chebyshevCoefs, _chebyshevSeries);

                // check if unconstrained polynom is non negative fithin interval
                if (PolynomHelper.IsPolynomialNonNegativeWithinInterval(unconstrainedPolynom, _normalizationInterval))
                {
                    // An unconstrained fit that is already nonnegative on [-1, 1] is returned at
                    // once, with no comparison against the baseline error.
                    return buildApproximationResult(normalizer, unconstrainedPolynom.Coefficients);
                }

                // CALCULATE ADJUSTING POLYNOM 
                Polynom adjustingPolynom = buildAdjustingPolynomial(chebyshevCoefs);

                // SUM OF UNCONSTRAINED POLYNOM AND ADJUSTING POLYNOM
                Polynom newPolynom = Polynom.Add(unconstrainedPolynom, adjustingPolynom);

                // Starting at baseline + 1 means a skipped candidate can never pass the strict
                // "less than" tests below.
                double substituteSquareError = currSquareError + 1;
                ApproximationFunction substituteFunction = null;
                // The corrected sum is scored only when it is nonnegative; otherwise the
                // substitute keeps its losing error and stays null.
                if (PolynomHelper.IsPolynomialNonNegativeWithinInterval(newPolynom, _normalizationInterval))
                {
                    substituteFunction = buildApproximationResult(normalizer, newPolynom.Coefficients);
                    substituteSquareError = MinSquareError(substituteFunction, x, y, w);
                }

                double nonnegativeSquareError = currSquareError + 1;
                ApproximationFunction nonnegativeFunction = null;

                // The fixed-shape search is costly, so it runs only when the substitute does not
                // beat the baseline, or when the degree is 1.
                if (DoubleUtility.Compare(substituteSquareError, currSquareError) > 0 || currDegree < 2)
                {
                    // This can throw an ArithmeticException when no form function fits, and that
                    // ends the whole Perform call.
                    Polynom nonnegativePolynom = findNonnegativePolynom(
                                normalizedNodes, y, w, unconstrainedPolynom.Degree);

                    nonnegativeFunction = buildApproximationResult(
                        normalizer, nonnegativePolynom.Coefficients);

                    nonnegativeSquareError = MinSquareError(nonnegativeFunction, x, y, w);
                }

                // Both comparisons are strict, so on a tie the loop moves on to the next lower
                // degree instead of choosing a candidate.
                if (DoubleUtility.Compare(substituteSquareError, currSquareError) < 0 &&
                    DoubleUtility.Compare(substituteSquareError, nonnegativeSquareError) < 0)
                {
                    // ANSWER IS FOUND
                    return substituteFunction;
                }

                if (DoubleUtility.Compare(nonnegativeSquareError, currSquareError) < 0 &&
                    DoubleUtility.Compare(nonnegativeSquareError, substituteSquareError) < 0)
                {
                    // ANSWER IS FOUND
                    return nonnegativeFunction;
                }
            }

            // This is reached when no degree gave a strictly better nonnegative candidate.
            return function;
        }

        /// <summary>
        /// Degree of approximating polynom.
        /// </summary>
        public uint Degree
        {
            get
            {
                return _degree;
            }
            set
            {
                // The check runs before _chebyshevSeries is rebuilt, so the series length always
                // matches the accepted degree.
                QUAREVIAUtils.VerifyArgument(value <= MAX_APPROXIMATION_DEGREE,
                    "The highest possible degree for approximating polynomial function is {0}", MAX_APPROXIMATION_DEGREE);

                _degree = value;
                // The series is cached per degree, and buildAdjustingPolynomial indexes it up to
                // Degree, so it must be rebuilt whenever the degree changes.
                _chebyshevSeries = ChebyshevPolynomSeries.GetSeries(Degree);
            }
        }

        /// <summary>
        /// Marks an approximation interval.
        /// </summary>
        public Interval ApproximationInterval
        {
            get
            {
                return _approximationInterval;
            }
            set
            {
                QUAREVIAUtils.VerifyArgumentNotNull(value, "value (ApproximationInterval)");
                _approximationInterval = value;
            }
        }

        private static ApproximationFunction buildApproximationResult(Normalizer normalizer, double[] coefsOfApproximation)
        {
            // wrap in standard model approximating function
            if (!ApproximationHelper.VerifyArrayForCorrectValue(coefsOfApproximation))
            {
                // Coefficients that fail the value check (for example NaN from a division by zero)
                // raise this exception instead of producing a function.
                throw new System.ArithmeticException("Approximating function can't be calculated.");
            }

            return new NonnegativePolynomialApproximationFunction(normalizer, coefsOfApproximation);
        }

        private void verifyNodesWithinApproximationInterval(double[] x)
        {
            for (int i = 0; i < x.Length; i++)
            {
                // Every node must lie inside the interval, otherwise normalization would send it
                // outside [-1, 1], where nonnegativity is never checked.
                QUAREVIAUtils.VerifyArgument(_approximationInterval.Contains(x[i]), "Approximation nodes shall be within approximation interval.");
            }
        }

        private Polynom findNonnegativePolynom(double[] x, double[] y, double[] w, uint degreeOfUnconstrainedApproximation)
        {
            var nonnegativePolynom = FormFunctionFitting.Perform(
                            calculateDegreeOfFunctionalForm(Degree, degreeOfUnconstrainedApproximation),
                            _normalizationInterval, x, y, w);

            // A null result means no form function fit the data.
            if (nonnegativePolynom == null)
            {
                throw new System.ArithmeticException("Approximation for given set of data is impossible.");
            }

            return nonnegativePolynom;
        }

        private static uint calculateDegreeOfFunctionalForm(uint requestedDegree, uint degreeOfUnconstrainedApproximation)
        {
            // The fixed-shape degree is the unconstrained degree plus 2, capped at Degree; for
            // example, an unconstrained degree of 2 with Degree 3 gives 3.
            uint requestedDegreeOfFormFunction = degreeOfUnconstrainedApproximation + 2;

            return requestedDegreeOfFormFunction > requestedDegree ? requestedDegree : requestedDegreeOfFormFunction;
        }

        private Polynom buildAdjustingPolynomial(double[] chebyshevCoefsForUnconstrainedPolynom)
        {
            // With a single coefficient, adding its negation cancels the constant and gives the
            // zero polynomial.
            if (chebyshevCoefsForUnconstrainedPolynom.Length == 1)
            {
                return new Polynom(new double[] { -1 * chebyshevCoefsForUnconstrainedPolynom[0] });
            }

            double x0 = findMaximumOfFunctionMWithinNormalizedInterval(chebyshevCoefsForUnconstrainedPolynom);

            // Gives alpha = -S(x0)/Q(x0), with S the Chebyshev sum and Q the sum of squared basis
            // polynomials. The adjustment alpha·Σ T_i(x0)T_i(x) then raises the sum to exactly
            // zero at x0.
            double alpha = -(getSumOfChebyshevPolynomialsWithCoefs(chebyshevCoefsForUnconstrainedPolynom, _chebyshevSeries).
                CalculateValue(x0)) / (getSumOfSquaresOfChebyshevPolynomials(chebyshevCoefsForUnconstrainedPolynom.Length, _chebyshevSeries).CalculateValue(x0));

            // The array has Degree + 1 entries even when fewer coefficients were fitted, so the
            // adjustment can involve basis terms above the current degree.
            var coefs = new double[Degree + 1];

            for (int i = 0; i < coefs.Length; i++)
            {
                coefs[i] = alpha * _chebyshevSeries[i].CalculateValue(x0);
            }

            return ChebyshevPolynomSeries.BuildPolynomThroughChebyshevCoefs(coefs, _chebyshevSeries);
        }

        private double findMaximumOfFunctionMWithinNormalizedInterval(double[] unconstrainedCoefsForChebyshevBasis)
        {
            double resultPoint;
            double value;

            Polynom derivativeOfSumOfChebyshevPolynomial = getSumOfDerivativesOfChebyshevPolynomialsWithCoefs(unconstrainedCoefsForChebyshevBasis, _chebyshevSeries);

            Polynom sumOfSquaresOfChebyshevPolynomials = getSumOfSquaresOfChebyshevPolynomials(unconstrainedCoefsForChebyshevBasis.Length, _chebyshevSeries);

            Polynom sumOfChebyshevPolynomials = getSumOfChebyshevPolynomialsWithCoefs(unconstrainedCoefsForChebyshevBasis, _chebyshevSeries);

            Polynom sumOfDerivativesOfChebyshevPolynomials = getSumOfDerivativesOfChebyshevPolynomials(unconstrainedCoefsForChebyshevBasis.Length, _chebyshevSeries);

            // Critical points of -S/sqrt(Q) come from the roots of S'·Q - S·Q'. Here Q' is taken
            // as Σ T_i·T_i', which is half the true derivative of Q. The interval ends are added
            // as extra candidates.
            var rootsWithinInterval = PolynomHelper.FindRootsWithinInterval(Polynom.Subtract(
                Polynom.Multiply(derivativeOfSumOfChebyshevPolynomial, sumOfSquaresOfChebyshevPolynomials),
                            Polynom.Multiply(sumOfChebyshevPolynomials, sumOfDerivativesOfChebyshevPolynomials)), _normalizationInterval);

            rootsWithinInterval.Add(_normalizationInterval.LeftBound);
            rootsWithinInterval.Add(_normalizationInterval.RightBound);

            resultPoint = rootsWithinInterval[0];
            // The chosen point maximizes -S/sqrt(Q), the place where the fit falls most negative
            // relative to the size of the basis. Q is at least T_0² > 0, so the square root is
            // real.
            value = -(sumOfChebyshevPolynomials.CalculateValue(rootsWithinInterval[0])) / System.Math.Sqrt(sumOfSquaresOfChebyshevPolynomials.CalculateValue(rootsWithinInterval[0]));

            for (int i = 1; i < rootsWithinInterval.Count; i++)
            {
                double newValue = -(sumOfChebyshevPolynomials.CalculateValue(rootsWithinInterval[i])) / System.Math.Sqrt(sumOfSquaresOfChebyshevPolynomials.CalculateValue(rootsWithinInterval[i]));

                if (value < newValue)
                {
                    resultPoint = rootsWithinInterval[i];
                    value = newValue;
                }
            }

            return resultPoint;
        }

        private static Polynom getSumOfChebyshevPolynomialsWithCoefs(double[] coefs, System.Collections.Generic.IList<Polynom> chebyshevSeries)
        {
            return (ChebyshevPolynomSeries.BuildPolynomThroughChebyshevCoefs(coefs, chebyshevSeries));
        }

        private static Polynom getSumOfSquaresOfChebyshevPolynomials(int numberOfItems, System.Collections.Generic.IList<Polynom> chebyshevSeries)
        {
            // Sums T_i² for the first numberOfItems basis polynomials.
            Polynom result = Polynom.ZERO_POLYNOM;

            for (int i = 0; i < numberOfItems; i++)
            {
                Polynom currentPolynimialInChebyshevSeries = chebyshevSeries[i];
                result = Polynom.Add(result, Polynom.Multiply(currentPolynimialInChebyshevSeries, currentPolynimialInChebyshevSeries));
            }

            return result;
        }

        /// <summary>
        /// Returns sum of derivative of chebyshev polynoms with given coefficient.
        /// </summary>
        private static Polynom getSumOfDerivativesOfChebyshevPolynomialsWithCoefs(double[] coefs, System.Collections.Generic.IList<Polynom> chebyshevSeries)
        {
            Polynom result = Polynom.ZERO_POLYNOM;
            for (int i = 0; i < coefs.Length; i++)
            {
                Polynom currentPolynimialInChebyshevSeries = chebyshevSeries[i];
                result = Polynom.Add(result,
                    Polynom.Multiply(Polynom.Differentiate(currentPolynimialInChebyshevSeries), coefs[i]));
            }

            return result;
        }

        /// <summary>
        /// Returns sum of squares derivative of chebyshev polynoms with given coefficient.
        /// </summary>
        private static Polynom getSumOfDerivativesOfChebyshevPolynomials(int numberOfItems, System.Collections.Generic.IList<Polynom> chebyshevSeries)
        {
            // Sums T_i·T_i', which is half the derivative of the sum of squares.
            Polynom result = Polynom.ZERO_POLYNOM;

            for (int i = 0; i < numberOfItems; i++)
            {
                Polynom currentPolynimialInChebyshevSeries = chebyshevSeries[i];
                result = Polynom.Add(result,
                    Polynom.Multiply(currentPolynimialInChebyshevSeries, Polynom.Differentiate(currentPolynimialInChebyshevSeries)));
            }

            return result;
        }

        private static RootMeanSquareErrorCalculator errorCalculator = new RootMeanSquareErrorCalculator();

        // approximation interval
        private Interval _approximationInterval;
        private uint _degree;

        private System.Collections.Generic.IList<Polynom> _chebyshevSeries;
        private readonly ChebyshevBasis _basis;
        private readonly Interval _normalizationInterval;
    }
}
