using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Equation
{
    /// <summary>
    /// The class provides helper methods to be used in the equation solvers.
    /// </summary>
    internal static class EquationSolvingHelper
    {
        /// <summary>
        /// Calculates value of the specified function at the specified point.
        /// </summary>
        /// <param name="function">Given function.</param>
        /// <param name="argument">Given point.</param>
        /// <returns>Value of the given function at the given point.</returns>
        /// <remarks>Raises exception if it's impossible to calculate the value of function at the specified point.</remarks>
        /// <exception cref="ArithmeticException">Method can't calculate the value of function.</exception>
        public static double CalculateFunction(IFunction1D function, double argument)
        {
            // All solvers and bracketing steps that call this helper treat a NaN or infinite value
            // as a failure rather than letting it spread into later comparisons.
            double value = function.CalculateValue(argument);
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                throw new ArithmeticException(string.Format("The function {0} is undefined at the point {1}.", function, argument));
            }

            return value;
        }

        /// <summary>
        /// Calculates value of the derivative of the specified function at the specified point.
        /// </summary>
        /// <param name="function">Given function.</param>
        /// <param name="argument">Given point.</param>
        /// <returns>Value of the derivative of the given function at the given point.</returns>
        /// <remarks>Raises exception if it's impossible to calculate the value of derivative of the function at the specified point.</remarks>
        /// <exception cref="ArithmeticException">Method can't calculate the value of derivative of the function.</exception>
        public static double CalculateDerivative(IDifferentiableFunction1D function, double argument)
        {
            // A zero derivative is not rejected here, so callers that divide by the result must
            // handle a zero themselves.
            double value = function.CalculateDerivative(argument);
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                throw new ArithmeticException(string.Format("The derivative of function {0} is undefined at the point {1}.", function, argument));
            }

            return value;
        }

        /// <summary>
        /// Checks whether the specified bracket contains the root of equation f(x) = rightHandSide  or not.
        /// </summary>
        /// <param name="targetFunction">Function to check.</param>
        /// <param name="bracket">Bracket bounds to check.</param>
        /// <param name="rightHandSide">Right side of equation that represent given function.</param>
        public static void VerifyBracket(IFunction1D targetFunction, Interval bracket, double rightHandSide)
        {
            // A null targetFunction is not checked here; the CalculateFunction call below relies
            // on the caller having checked it.
            QUAREVIAUtils.VerifyArgumentNotNull(bracket, "bracket");

            double fLeft = EquationSolvingHelper.CalculateFunction(targetFunction, bracket.LeftBound) - rightHandSide;
            double fRight = EquationSolvingHelper.CalculateFunction(targetFunction, bracket.RightBound) - rightHandSide;
            // Math.Sign returns 0 at an exact root. A bound with a zero value paired with a
            // nonzero one passes this check, while two zero values do not.
            QUAREVIAUtils.VerifyArgument(System.Math.Sign(fLeft) != System.Math.Sign(fRight), "The specified interval doesn't contain the equation root.");
        }
    }
}
