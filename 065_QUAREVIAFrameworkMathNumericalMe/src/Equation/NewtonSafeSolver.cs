using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Equation;

namespace QUAREVIA.Framework.Math.NumericalMethods.Equation
{
    /// <summary>
    /// Root finding algorithm.
    /// </summary>
    public class NewtonSafeSolver : IterativeAlgorithm, IEquationSolver
    {
        /// <summary>
        /// Bracketing strategy used to create bracket if it's not specified explicitly.
        /// </summary>
        private readonly IBracketingStrategy _bracketingStrategy;

        /// <summary>
        /// Constructs instance of the modified safe Newton's root-finding algorithm.
        /// </summary>
        /// <param name="bracketingStrategy">Bracketing strategy which will be used to create the bracket if bracket isn't specified explicitly.</param>
        /// <param name="accuracy">Required accuracy.</param>
        /// <param name="maxIterationsCount">Maximum number of allowed iterations.</param>
        public NewtonSafeSolver(IBracketingStrategy bracketingStrategy, double accuracy, uint maxIterationsCount)
            : base(accuracy, maxIterationsCount)
        {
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
        public EquationSolvingResult Solve(IDifferentiableFunction1D targetFunction, double guess)
        {
            return Solve(targetFunction, guess, 0.0);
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

            Interval bracket = _bracketingStrategy.CreateBracket(targetFunction, guess, rightHandSide);
            // The bracket is checked again here even though it was just created by the strategy.
            EquationSolvingHelper.VerifyBracket(targetFunction, bracket, rightHandSide);

            double lowerBound = bracket.LeftBound;
            double upperBound = bracket.RightBound;

            // The bounds are oriented so that f(lowerBound) - rhs is at most 0; after this,
            // "lower" means the negative side, not the smaller x.
            if (EquationSolvingHelper.CalculateFunction(targetFunction, lowerBound) - rightHandSide > 0)
            {
                double t = lowerBound;
                lowerBound = upperBound;
                upperBound = t;
            }

            double temp = upperBound - lowerBound;
            double currentStep = temp;
            // Iteration starts from the guess itself, which the strategy requires to lie inside
            // the definition range, not from the middle of the bracket.
            double result = guess;
            for (uint i = 0; i <= MaxIterationsCount; i++)
            {
                double function = EquationSolvingHelper.CalculateFunction(targetFunction, result) - rightHandSide;
                double derivative = EquationSolvingHelper.CalculateDerivative(targetFunction, result);
                if (function < 0)
                {
                    lowerBound = result;
                }
                else
                {
                    upperBound = result;
                }

                // The code bisects when the Newton step would leave the bracket, or when it would
                // not at least halve the step before last.
                if ((((result - upperBound) * derivative - function) * ((result - lowerBound) * derivative - function) > 0)
                    || (System.Math.Abs(2 * function) > System.Math.Abs(temp * derivative)))
                {
                    temp = currentStep;
                    currentStep = (upperBound - lowerBound) / 2;
                    result = lowerBound + currentStep;
                }
                else
                {
                    temp = currentStep;
                    currentStep = function / derivative;
                    result -= currentStep;
                }

                if (System.Math.Abs(currentStep) < Accuracy)
                {
                    break;
                }
            }

            // The loop can exit without convergence after MaxIterationsCount + 1 passes; the flag
            // then reports false.
            return new EquationSolvingResult(result, System.Math.Abs(currentStep) <= Accuracy);
        }
        #endregion
    }
}
