/*
 * Adapts a volatility-to-value delegate into IDifferentiableFunction1D so equation solvers can use
 * it. The value is the delegate's result, and the derivative is a central-difference first
 * derivative taken with the step fixed at construction.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethods.Differentiation;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.NumericalGreekSupport
{
    internal sealed class ModelFunctionOfVolatility : IDifferentiableFunction1D
    {
        public ModelFunctionOfVolatility(CentralDifferentiation differentiator, FunctionMethod1D functionOfVolatility, double volatilityStep)
        {
            _differentiator = differentiator;
            _functionOfVolatility = functionOfVolatility;
            _volatilityStep = volatilityStep;
        }

        public double CalculateValue(double volatility)
        {
            return _functionOfVolatility(volatility);
        }

        public double CalculateDerivative(double volatility)
        {
            // The step is stored per instance and is copied as a double, so it stays as given at
            // construction.
            return _differentiator.CalculateFirstDerivative(_functionOfVolatility, volatility, _volatilityStep);
        }

        private readonly CentralDifferentiation _differentiator;
        private readonly FunctionMethod1D _functionOfVolatility;
        private readonly double _volatilityStep;
    }
}
