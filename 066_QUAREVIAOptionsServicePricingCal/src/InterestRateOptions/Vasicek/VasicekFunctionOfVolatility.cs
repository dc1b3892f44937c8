/*
 * Presents a VasicekModel as a differentiable function of volatility for its solver. The value is
 * the model's price at that volatility and the derivative is its numerical vega, both taken from
 * the model's last accepted inputs.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Options.Service.PricingCalculators.InterestRateOptions.Vasicek;

internal sealed class VasicekFunctionOfVolatility : IDifferentiableFunction1D
{
    private readonly VasicekModel _model;

    public VasicekFunctionOfVolatility(VasicekModel model)
    {
        _model = ArgumentVerifier.IsNotNull(model, nameof(model));
    }

    public double CalculateValue(double x)
    {
        return _model.CalculateTheoVAtVolatility(x);
    }

    public double CalculateDerivative(double x)
    {
        return _model.CalculateVega(x);
    }
}
