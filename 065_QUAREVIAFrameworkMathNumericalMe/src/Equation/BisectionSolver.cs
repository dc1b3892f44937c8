using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Equation;

namespace QUAREVIA.Framework.Math.NumericalMethods.Equation
{
    /// <summary>
    /// Equation solver with bisection method.
    /// </summary>
    /// <remarks>
    /// Use this algorithm when the only known property of a function is its continuity.
    /// This algorithm is slow but very robust.
    /// </remarks>
    public sealed class BisectionSolver : IterativeAlgorithm, IEquationSolver
    {
        /// <summary>
        /// Bracketing strategy used to create bracket if it's not specified explicitly.
        /// </summary>
        private IBracketingStrategy _bracketingStrategy;

        /// <summary>
        /// Constructs instance of the bisection solver.
        /// </summary>
        /// <param name="bracketingStrategy">Bracketing strategy which will be used to create the bracket if bracket isn't specified explicitly.</param>
        /// <param name="accuracy">Desired accuracy of the function minimum.</param>
        /// <param name="maxIterationsCount">Maximum number of allowed search iterations.</param>
        public BisectionSolver(IBracketingStrategy bracketingStrategy, double accuracy, uint maxIterationsCount)
            : base(accuracy, maxIterationsCount)
        {
            // The strategy is used only by the guess-based overload, but it is still required
            // here, so a solver cannot be built without one.
            QUAREVIAUtils.VerifyArgumentNotNull(bracketingStrategy, "bracketingStrategy");
            _bracketingStrategy = bracketingStrategy;
        }

        #region IEquationSolver Members

        /// <summary>
        /// Finds the root of the equation f(x) = 0 using specified guess.
        /// </summary>
        /// <param name="targetFunction">Function to find the root of.</param>
        /// <param name="guess">The point around which algorithm will search for the equation root.</param>
        /// <returns>Equation solving result.</returns>
        /// <exception cref="BracketNotFoundException">Interval unlimited from the right: bracket not found.</exception>
        /// <exception cref="ArithmeticException">Method can't calculate the value of function.</exception>
        public EquationSolvingResult Solve(IDifferentiableFunction1D targetFunction, double guess)
        {
            return Solve(targetFunction, guess, 0.0);
        }

        /// <summary>
        /// Solves the equation f(x) = <paramref name="rightHandSide"/> targetFunction using specified guess.
        /// </summary>
        /// <param name="targetFunction">Function to solve.</param>
        /// <param name="guess">The point around which algorithm will search for the solution.</param>
        /// <param name="rightHandSide">The right side of the equation. Equals 0 by default.</param>
        /// <returns>Equation solving result.</returns>
        /// <exception cref="BracketNotFoundException">Interval unlimited from the right: bracket not found.</exception>
        /// <exception cref="ArithmeticException">Method can't calculate the value of function.</exception>
        public EquationSolvingResult Solve(IDifferentiableFunction1D targetFunction, double guess, double rightHandSide)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(targetFunction, "targetFunction");
            // The bracket comes from the strategy, which may throw BracketNotFoundException before
            // any bisection step runs.
            Interval bracket = _bracketingStrategy.CreateBracket(targetFunction, guess, rightHandSide);
            return Solve(targetFunction, bracket, rightHandSide);
        }

        /// <summary>
        /// Solves the equation f(x) = 0 for specified function in the specified interval.
        /// </summary>
        /// <param name="targetFunction">Function to solve.</param>
        /// <param name="bracket">Bounds of the search interval.</param>
        /// <returns>Equation solving result.</returns>
        /// <exception cref="ArithmeticException">Method can't calculate the value of function.</exception>
        public EquationSolvingResult Solve(IFunction1D targetFunction, Interval bracket)
        {
            return Solve(targetFunction, bracket, 0.0);
        }

        /// <summary>
        /// Solves the equation f(x) = <paramref name="rightHandSide"/> for specified function in the specified interval.
        /// </summary>
        /// <param name="targetFunction">Function to solve.</param>
        /// <param name="bracket">Bounds of the search interval.</param>
        /// <param name="rightHandSide">The right side of the equation.</param>
        /// <returns>Equation solving result.</returns>
        /// <exception cref="ArithmeticException">Method can't calculate the value of function.</exception>
        public EquationSolvingResult Solve(IFunction1D targetFunction, Interval bracket, double rightHandSide)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(targetFunction, "targetFunction");
            // Throws unless the function values at the two bounds differ in sign, so the loop
            // below always starts with a sign change between left and right.
            EquationSolvingHelper.VerifyBracket(targetFunction, bracket, rightHandSide);
            // This holds the sign of f(left) - rhs, not a precision. Every midpoint with the same
            // sign replaces left, so left keeps that sign and right keeps the opposite one.
            int precision = System.Math.Sign(EquationSolvingHelper.CalculateFunction(targetFunction, bracket.LeftBound) - rightHandSide);
            double left = bracket.LeftBound;
            double right = bracket.RightBound;
            double result = 0.0;
            double difference;

            bool isSolutionFound = false;
            uint i = 0;
            while (i < MaxIterationsCount)
            {
                // Each pass halves the interval. For example, a width of 1 with an accuracy of
                // 1e-6 needs about 20 passes.
                result = (left + right) / 2.0;
                difference = right - result;

                // Distance from the midpoint to either bound is half the width. Stopping here
                // means the returned midpoint lies within Accuracy of the root.
                if (difference < Accuracy)
                {
                    isSolutionFound = true;
                    break;
                }

                // A function value exactly equal to rhs gives sign 0, which differs from
                // precision, so that point becomes the right bound.
                if (System.Math.Sign(EquationSolvingHelper.CalculateFunction(targetFunction, result) - rightHandSide) == precision)
                {
                    left = result;
                }
                else
                {
                    right = result;
                }

                i++;
            }

            // If the iteration limit is reached first, the last midpoint is still returned, with
            // the found flag false.
            return new EquationSolvingResult(result, isSolutionFound);
        }
        #endregion
    }
}
