/*
 * Builds preset ImpliedVariableCalculator instances, each with accuracy 0.0001 and a 50-iteration
 * cap. The volatility calculator takes a caller-chosen solver, starts from 0.3 and searches [0,
 * 100] unless another interval is given. The correlation calculator uses Brent over [-1, 1],
 * starting from 0.
 */
using QUAREVIA.Framework.Math.NumericalMethods.Equation;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethodsContract.Equation;

namespace QUAREVIA.Options.Service.PricingCalculators
{
    internal sealed class ImpliedCalculatorFactory
    {
        #region Methods

        public static ImpliedVariableCalculator CreateImpliedVolatilityCalculator(ImpliedVolatilitySolverType solverType)
        {
            return CreateImpliedVolatilityCalculator(solverType, new Interval(0, 100) );
        }

        public static ImpliedVariableCalculator CreateImpliedVolatilityCalculator(ImpliedVolatilitySolverType solverType, Interval impliedVolatilityInterval)
        {
            return new ImpliedVariableCalculator("Implied Volatility", 0.0001, 50, impliedVolatilityInterval, defaultInitialGuess: 0.3, solverType: solverType);
        }

        public static ImpliedVariableCalculator CreateImpliedCorrelationCalculator()
        {
            // The positional 0 is the initial guess, the midpoint of [-1, 1].
            return new ImpliedVariableCalculator("Implied Correlation", 0.0001, 50, new Interval(-1, 1), 0, ImpliedVolatilitySolverType.BRENT);
        }

        #endregion
    }
}
