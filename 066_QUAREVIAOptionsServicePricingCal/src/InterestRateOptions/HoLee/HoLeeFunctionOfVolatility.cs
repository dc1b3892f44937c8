/*
 * Evaluates a Ho-Lee bond option price and its volatility derivative as a function of one
 * variable, volatility. Accept caches the option terms and folds the time factor and the
 * log-moneyness into _tau_t and _ln, so each evaluation only scales by volatility: sigmaP =
 * volatility * _tau_t and h = _ln / sigmaP + sigmaP / 2. Accept must run before either evaluation,
 * because both read only the cached fields.
 */
using System;
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.InterestRateOptions.HoLee;

internal sealed class HoLeeFunctionOfVolatility : IDifferentiableFunction1D
{
    /// <summary>
    /// _tau_t is (maturity - expiration) * sqrt(expiration); for maturity 5 and expiration 1 it is
    /// 4, so volatility 0.01 gives sigmaP 0.04.
    /// </summary>
    private double _tau_t, _ln;
    private OptionType _optionType;
    private double _strike, _bondPrincipal, _bondPrice, _bondPriceDTE;
    private CumulativeNormalDistribution _cnd;

    public HoLeeFunctionOfVolatility(CumulativeNormalDistribution cnd)
    {
        _cnd = cnd;
    }

    public void Accept(OptionType optionType, double strike, double timeToExpiration, double timeToMaturity,
        double bondPrincipal, double bondPrice, double bondPriceDTE)
    {
        _optionType = optionType;
        _strike = strike;
        _bondPrincipal = bondPrincipal;
        _bondPriceDTE = bondPriceDTE;
        _bondPrice = bondPrice;
        _tau_t = (timeToMaturity - timeToExpiration) * Math.Sqrt(timeToExpiration);
        _ln = Math.Log(_bondPrincipal * _bondPrice / (_bondPriceDTE * _strike));
    }

    public double CalculateValue(double volatility)
    {
        double sigmaP = calculateSigmaP(volatility);
        double h = calculateH(sigmaP);
        return InterestRateModelsHelper.CalculateTheoV(_cnd, _optionType, _bondPrincipal, _strike,
            _bondPrice, _bondPriceDTE, sigmaP, h);
    }

    public double CalculateDerivative(double volatility)
    {
        double sigmaP = calculateSigmaP(volatility);
        double h = calculateH(sigmaP);
        double pdf = NormalDistribution.CalculateValue(h);
        double pdfSigmaP = NormalDistribution.CalculateValue(h - sigmaP);
        // This is the same expression as HoLeeModel.CalculateVega, evaluated here at the trial
        // volatility.
        return _bondPrincipal * _bondPrice * pdf * (sigmaP - h) / volatility +
               _strike * _bondPriceDTE * pdfSigmaP * h / volatility;
    }

    private double calculateH(double sigmaP)
    {
        return _ln / sigmaP + sigmaP * 0.5;
    }

    private double calculateSigmaP(double volatility)
    {
        return volatility * _tau_t;
    }
}
