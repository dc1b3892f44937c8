using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Equation;

namespace QUAREVIA.Framework.Math.NumericalMethods.Equation
{
    /// <summary>
    /// Root finding algorithm.
    /// </summary>
    public sealed class NewtonSolver : IterativeAlgorithm, IEquationSolver
    {
        /// <summary>
        /// Constructs instance of the basic Newton's root-finding algorithm.
        /// </summary>
        /// <param name="accuracy">Required accuracy.</param>
        /// <param name="maxIterationsCount">Maximum number of allowed iterations.</param>
        public NewtonSolver(double accuracy, uint maxIterationsCount)
            : base(accuracy, maxIterationsCount)
        { }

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
            // Plain Newton uses no bracket, so it can diverge or leave the region where the
            // function is defined. CalculateFunction then throws ArithmeticException.
            QUAREVIAUtils.VerifyArgumentNotNull(targetFunction, "targetFunction");
            double result = guess;

            double step;
            uint i = 0;
            do
            {
                // A zero derivative is not rejected; it produces an infinite or NaN step.
                step = (EquationSolvingHelper.CalculateFunction(targetFunction, result) - rightHandSide) / EquationSolvingHelper.CalculateDerivative(targetFunction, result);
                result = result - step;
                // Only the size of the last step is kept, for the loop test and the found flag.
                step = System.Math.Abs(step);
                i++;
            }
            while (i < MaxIterationsCount && step > Accuracy);

            return new EquationSolvingResult(result, step <= Accuracy);
        }
        #endregion
    }
}
