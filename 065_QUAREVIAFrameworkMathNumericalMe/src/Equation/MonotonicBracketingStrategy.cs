using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Equation;

namespace QUAREVIA.Framework.Math.NumericalMethods.Equation
{
    /// <summary>
    /// Represents the bracketing strategy for a monotonic function which crosses y = 0 line only once.
    /// </summary>
    public sealed class MonotonicBracketingStrategy : IBracketingStrategy
    {
        #region constants

        /// <summary>
        /// The default growth factor value.
        /// </summary>
        /// <remarks>The value is taken from "Numerical Recipes in C".</remarks>
        private const double DEFAULT_GROWTH_FACTOR = 1.6;

        /// <summary>
        /// Defines the default number of search steps during bracketing.
        /// </summary>
        private const double DEFAULT_STEPS_NUMBER = 100.0;
        #endregion


        #region fields

        /// <summary>
        /// Initial width of bracketing interval.
        /// </summary>
        private readonly double _initialBracketingStep;

        /// <summary>
        /// Rate of increasing or reducing of bracketing interval on each bracketing search step.
        /// </summary>
        private readonly double _growthFactor;

        /// <summary>
        /// Left bound of the function definition.
        /// </summary>
        private readonly double _lowerBound;

        /// <summary>
        /// Right bound of the function definition.
        /// </summary>
        private readonly double _upperBound;
        #endregion


        #region cstor
        /// <summary>
        /// Initializes a new instance of the <see cref="MonotonicBracketingStrategy"/> class.
        /// </summary>
        /// <param name="initialBracketingStep">Initial width of bracketing interval.</param>
        /// <param name="growthFactor">Rate of increasing or reducing of bracketing interval on each bracketing search step.</param>
        /// <param name="lowerBound">Left bound of the function definition.</param>
        /// <param name="upperBound">Right bound of the function definition.</param>
        public MonotonicBracketingStrategy(double initialBracketingStep, double growthFactor, double lowerBound, double upperBound)
        {
            // The step may be negative; only its size and sign matter when it is added to and
            // subtracted from the guess.
            QUAREVIAUtils.VerifyArgument(initialBracketingStep != 0, "initialBracketingStep should be different from zero");
            // A factor of 1 or less would keep the bracket from growing, so the search would never
            // leave the starting region.
            QUAREVIAUtils.VerifyArgument(growthFactor > 1, "growthFactor should be greater than 1");
            QUAREVIAUtils.VerifyArgument(upperBound > lowerBound, "upperBound should be greater than lowerBound.");

            _initialBracketingStep = initialBracketingStep;
            _growthFactor = growthFactor;
            _lowerBound = lowerBound;
            _upperBound = upperBound;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MonotonicBracketingStrategy"/> class.
        /// </summary>
        /// <param name="lowerBound">Left bound of the function definition.</param>
        /// <param name="upperBound">Right bound of the function definition.</param>
        public MonotonicBracketingStrategy(double lowerBound, double upperBound) :
            this((upperBound - lowerBound) / DEFAULT_STEPS_NUMBER, DEFAULT_GROWTH_FACTOR, lowerBound, upperBound)
        { }
        #endregion

        #region IBracketingStrategy Members
        /// <summary>
        /// Creates bracket containing the root of the given target function near the given point.
        /// </summary>
        /// <param name="targetFunction">Target function which bracket together with the given point will be constructed.</param>
        /// <param name="guess">The point to start bracketing from.</param>
        /// <param name="rightHandSide">Right side of the equation.</param>
        /// <returns>The bracket with the given target function and given root guess.</returns>
        public Interval CreateBracket(IFunction1D targetFunction, double guess, double rightHandSide)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(targetFunction, "targetFunction");
            QUAREVIAUtils.VerifyArgument(guess >= _lowerBound && guess <= _upperBound, "guess should be within the specified range of function definition.");

            double leftPoint,
                  rightPoint,
                  fa;
            double bracketWidth = _initialBracketingStep;  // bracket contains the guess
            double definitionRange = _upperBound - _lowerBound;

            // This first evaluation skips the NaN and infinity check done by CalculateFunction.
            double functionValue = targetFunction.CalculateValue(guess) - rightHandSide;

            // A positive value places the guess as the right point and steps left; otherwise the
            // guess is the left point and the search steps right. When that first step would be
            // clamped back onto the guess at a definition bound, the other side is taken instead.
            if ((functionValue > 0) == (validateX(functionValue > 0 ? guess - bracketWidth : guess + bracketWidth) != guess))
            {
                rightPoint = guess;
                leftPoint = validateX(guess - bracketWidth);
                fa = EquationSolvingHelper.CalculateFunction(targetFunction, leftPoint) - rightHandSide;
            }
            else
            {
                rightPoint = validateX(guess + bracketWidth);
                leftPoint = guess;
                fa = functionValue;
                functionValue = EquationSolvingHelper.CalculateFunction(targetFunction, rightPoint) - rightHandSide;
            }

            double fa_abs = System.Math.Abs(fa);
            double functionValue_abs = System.Math.Abs(functionValue);

            // The loop widens the bracket until the two end values differ in sign. An end value
            // that is exactly zero has sign 0, which differs from any nonzero sign, so the loop
            // also stops there.
            while (System.Math.Sign(fa) == System.Math.Sign(functionValue))
            {
                // Clamping both ends to the same definition bound, or a step wider than the whole
                // range, means no sign change can be found.
                if (leftPoint == rightPoint || bracketWidth > definitionRange)
                {    // Range containing the guess is extended without success, 
                    // therefore function does not have a root within given bounds
                    throw new BracketNotFoundException(
                        string.Format("[{0} = {1}] doesn't have root within [{2};{3}] bounds.",
                            targetFunction.GetType().Name, rightHandSide,
                            _lowerBound, _upperBound));
                }
                bracketWidth *= _growthFactor;
                // The search extends on the side whose end value is smaller in magnitude, which
                // for a monotonic function is the side nearer the root.
                if (fa_abs < functionValue_abs)
                {
                    double x = leftPoint;
                    leftPoint = validateX(leftPoint - bracketWidth);
                    functionValue = fa;
                    functionValue_abs = fa_abs;
                    rightPoint = x;
                    fa = EquationSolvingHelper.CalculateFunction(targetFunction, leftPoint) - rightHandSide;
                    fa_abs = System.Math.Abs(fa);
                }
                else
                {
                    double x = rightPoint;
                    rightPoint = validateX(rightPoint + bracketWidth);
                    fa = functionValue;
                    fa_abs = functionValue_abs;
                    leftPoint = x;
                    functionValue = EquationSolvingHelper.CalculateFunction(targetFunction, rightPoint) - rightHandSide;
                    functionValue_abs = System.Math.Abs(functionValue);
                }
            }

            Interval bracket;

            // The points can end up in either order after the side swaps, so they are ordered
            // before the Interval is built.
            if (leftPoint < rightPoint)
            {
                bracket = new Interval(leftPoint, rightPoint);
            }
            else
            {
                bracket = new Interval(rightPoint, leftPoint);
            }

            return bracket;
        }
        #endregion

        #region help functions

        /// <summary>
        /// Validates that given argument lies within function definition bounds.
        /// </summary>
        /// <param name="x">Argument's value to validate.</param>
        /// <returns>Given value if the given argument lies within function definition bounds; otherwise function definition bounds.</returns>
        private double validateX(double x)
        {
            if (x < _lowerBound)
            {
                return _lowerBound;
            }
            if (x > _upperBound)
            {
                return _upperBound;
            }
            return x;
        } 
        #endregion
    }
}
