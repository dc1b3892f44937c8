using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Equation;

namespace QUAREVIA.Framework.Math.NumericalMethods.Equation
{
    /// <summary>
    /// Root finding algorithm.
    /// </summary>
    public class BrentSolver : IterativeAlgorithm, IEquationSolver
    {
        /// <summary>
        /// Machine epsilon value.
        /// </summary>
        private const double EPS = 3.08E-8; // Taken from the Numerical Recipes.

        /// <summary>
        /// Bracketing strategy used to create bracket if it's not specified explicitly.
        /// </summary>
        private IBracketingStrategy _bracketingStrategy;

        #region IEquationSolver implementation

        /// <summary>
        /// Finds the root of the equation f(x) = 0 using specified guess.
        /// </summary>
        /// <param name="targetFunction">Function to find the root of.</param>
        /// <param name="guess">The point around which algorithm will search for the equation root.</param>
        /// <returns>Equation solving result.</returns>
        public EquationSolvingResult Solve(IDifferentiableFunction1D targetFunction, double guess)
        {
            return Solve(targetFunction, guess, 0.0);
        }

        /// <summary>
        /// Solves the equation f(x) = 0 for specified function in the specified interval.
        /// </summary>
        /// <param name="targetFunction">Function to solve.</param>
        /// <param name="bracket">Bounds of the search interval.</param>
        /// <returns>Equation solving result.</returns>
        public EquationSolvingResult Solve(IFunction1D targetFunction, Interval bracket)
        {
            return Solve(targetFunction, bracket, 0.0);
        }

        /// <summary>
        /// Solves the equation f(x) = <paramref name="rightHandSide"/> using specified guess.
        /// </summary>
        /// <param name="targetFunction">Function to solve.</param>
        /// <param name="guess">The point around which algorithm will search for the solution.</param>
        /// <param name="rightHandSide">The right side of the equation. Equals 0 by default.</param>
        /// <returns>Equation solving result.</returns>
        public EquationSolvingResult Solve(IDifferentiableFunction1D targetFunction, double guess, double rightHandSide)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(targetFunction, "targetFunction");
            // _bracketingStrategy is not checked for null in this method; the constructor rejects
            // null.
            Interval bracket = _bracketingStrategy.CreateBracket(targetFunction, guess, rightHandSide);
            return Solve(targetFunction, bracket, rightHandSide);
        }

        /// <summary>
        /// Solves the equation f(x) = <paramref name="rightHandSide"/> for specified function in the specified interval.
        /// </summary>
        /// <param name="targetFunction">Function to solve.</param>
        /// <param name="bracket">Bounds of the search interval.</param>
        /// <param name="rightHandSide">The right side of the equation.</param>
        /// <returns>Equation solving result.</returns>
        public EquationSolvingResult Solve(IFunction1D targetFunction, Interval bracket, double rightHandSide)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(targetFunction, "targetFunction");
            // Brent's method needs the root bracketed by a sign change at the start; this throws
            // otherwise.
            EquationSolvingHelper.VerifyBracket(targetFunction, bracket, rightHandSide);

            uint iterationNumber = 0;
            double tolerance, interpolateValue, inverseDerivative;
            double secondToLastValue = 0, lastValue = 0, inverseFunctionValue;
            double leftBound = bracket.LeftBound, rightBound = bracket.RightBound;
            double rightBoundFunction = EquationSolvingHelper.CalculateFunction(targetFunction, bracket.RightBound) - rightHandSide;
            double leftBoundFunction = EquationSolvingHelper.CalculateFunction(targetFunction, bracket.LeftBound) - rightHandSide;
            // midPoint is the current best estimate, rightBound is the point that keeps the
            // opposite sign, and leftBound is the previous estimate.
            double midPoint = rightBound, midPointFunction = rightBoundFunction, temp;
            double mb = 0;
            tolerance = interpolateValue = 0;

            // The condition uses <=, so up to MaxIterationsCount + 1 passes can run.
            for (; iterationNumber <= MaxIterationsCount; iterationNumber++)
            {
                // Check that the function evaluated at the current leftBound or rightBound has the same sign as the midpoint
                if ((midPointFunction > 0 && rightBoundFunction > 0) || (midPointFunction < 0 && rightBoundFunction < 0))
                {
                    // Rename leftBound, midPoint, and rightBound
                    rightBound = leftBound; rightBoundFunction = leftBoundFunction; lastValue = tolerance = midPoint - leftBound;
                    // When the root is no longer between midPoint and rightBound, rightBound takes
                    // the old leftBound, and both step memories are reset to the full width.
                    interpolateValue = tolerance;
                }

                // If the function evaluated at rightBound is closer to zero than the function evaluated at midPoint,
                // swap leftBound, rightBound, and midPoint in preparation of the next iteration
                if (System.Math.Abs(rightBoundFunction) < System.Math.Abs(midPointFunction))
                {
                    // Swapping keeps midPoint as the point whose value is smallest in magnitude,
                    // because the next step is taken from it.
                    leftBound = midPoint; midPoint = rightBound; rightBound = leftBound;
                    leftBoundFunction = midPointFunction; midPointFunction = rightBoundFunction; rightBoundFunction = leftBoundFunction;
                }

                // Check to see if we should break out of the iterative root finding loop
                tolerance = 2.0 * EPS * System.Math.Abs(midPoint) + Accuracy / 2.0;

                // Half the signed distance to the opposite-sign bound. Its size is the convergence
                // test, and its sign gives the bisection direction.
                mb = (rightBound - midPoint) / 2.0;
                // Tolerance has a relative term, 2*EPS*|midPoint|, and an absolute term,
                // Accuracy/2. For midPoint = 100 and Accuracy = 1e-6 it is about 6.7e-6.
                if (System.Math.Abs(mb) <= tolerance)
                {
                    break;
                }

                // Interpolation is tried only when the step before last was not tiny and the
                // previous estimate was worse than the current one; otherwise the code bisects.
                if (System.Math.Abs(interpolateValue) >= tolerance && System.Math.Abs(leftBoundFunction) > System.Math.Abs(midPointFunction))
                {
                    // Calculate the shrinking factor inverseFunctionValue = midPointFunction / leftBoundFunction
                    inverseFunctionValue = midPointFunction / leftBoundFunction;

                    // With only two distinct points the secant step is used; inverse quadratic
                    // interpolation needs three points.
                    if (leftBound == rightBound)
                    {
                        // Perform a linear interpolation
                        temp = 2.0 * mb * inverseFunctionValue;
                        inverseDerivative = 1.0 - inverseFunctionValue;
                    }
                    else
                    {
                        // Perform an inverse quadratic interpolation
                        inverseDerivative = leftBoundFunction / rightBoundFunction;
                        double midToRightRatio = midPointFunction / rightBoundFunction;
                        temp = inverseFunctionValue * (2.0 * mb * inverseDerivative * (inverseDerivative - midToRightRatio) -
                            (midPoint - leftBound) * (midToRightRatio - 1.0));
                        inverseDerivative = (inverseDerivative - 1.0) * (midToRightRatio - 1.0) * (inverseFunctionValue - 1.0);
                    }

                    // The step is kept as the ratio temp/inverseDerivative with temp positive, so
                    // the sign of the step moves into inverseDerivative.
                    if (temp > 0)
                    {
                        inverseDerivative = -inverseDerivative;
                    }
                    temp = System.Math.Abs(temp);

                    // The step is accepted only if it stays inside 3/4 of the bracket and is less
                    // than half the step before last. This keeps convergence from becoming slower
                    // than bisection.
                    if (2.0 * temp < System.Math.Min(3.0 * mb * inverseDerivative - System.Math.Abs(tolerance * inverseDerivative), System.Math.Abs(interpolateValue * inverseDerivative)))
                    {
                        // If the interpolation succeeds in reducing the interval, accept it
                        interpolateValue = lastValue;
                        lastValue = temp / inverseDerivative;
                    }
                    else
                    {
                        // Interpolation failed, use bisection
                        lastValue = mb;
                        interpolateValue = lastValue;
                    }
                }
                else
                {
                    // Bounds are decreasing too slowly, use bisection
                    lastValue = mb;
                    interpolateValue = lastValue;
                }

                // Move variable values by one step
                leftBound = midPoint;
                leftBoundFunction = midPointFunction;

                // The step is never smaller than tolerance. This keeps the next evaluation point
                // distinct from midPoint, so the loop cannot stall.
                if (System.Math.Abs(lastValue) > tolerance)
                {
                    midPoint = midPoint + lastValue;
                }
                else
                {
                    midPoint = midPoint + (mb >= 0 ? System.Math.Abs(tolerance) : -System.Math.Abs(tolerance));
                }

                midPointFunction = EquationSolvingHelper.CalculateFunction(targetFunction, midPoint) - rightHandSide;
            }

            // The found flag is false only when the loop ends because the iteration count ran out.
            return new EquationSolvingResult(midPoint, System.Math.Abs(mb) <= tolerance); // Done.
        }
        #endregion

        /// <summary>
        /// Constructs instance of the Brent's root-finding algorithm.
        /// </summary>
        /// <param name="bracketingStrategy">Bracketing strategy which will be used to create the bracket if bracket isn't specified explicitly.</param>
        /// <param name="accuracy">Required accuracy.</param>
        /// <param name="maxIterationsCount">Maximum number of allowed iterations.</param>
        public BrentSolver(IBracketingStrategy bracketingStrategy, double accuracy, uint maxIterationsCount)
            : base(accuracy, maxIterationsCount)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(bracketingStrategy, "bracketingStrategy");
            _bracketingStrategy = bracketingStrategy;
        }
    }
}
