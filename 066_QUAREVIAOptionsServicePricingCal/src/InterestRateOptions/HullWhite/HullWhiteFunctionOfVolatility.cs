/*
 * Presents a HullWhiteModel as a differentiable function of one variable. The value at x is the
 * model's CalculateTheoV(x) and the derivative is its CalculateVega(x); a null model goes through
 * ArgumentVerifier.IsNotNull.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Options.Service.PricingCalculators.InterestRateOptions.HullWhite;

internal sealed class HullWhiteFunctionOfVolatility : IDifferentiableFunction1D
{
    private readonly HullWhiteModel _model;

    public HullWhiteFunctionOfVolatility(HullWhiteModel model)
    {
        _model = ArgumentVerifier.IsNotNull(model, nameof(model));
    }

    public double CalculateValue(double x)
    {
        return _model.CalculateTheoV(x);
    }

    public double CalculateDerivative(double x)
    {
        return _model.CalculateVega(x);
    }
}
