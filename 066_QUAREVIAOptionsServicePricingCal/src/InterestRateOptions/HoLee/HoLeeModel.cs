/*
 * Prices a bond option under the Ho-Lee closed form and reports its price, greeks and implied
 * volatility. Accept copies a HoLeePricingInput once and derives the rate, sigmaP, h and the
 * normal densities at h and h - sigmaP. Each Calculate method checks _hasBeenInitialized through
 * ArgumentVerifier.ThrowNotAllowedOperation before reading those fields. Price, delta and gamma go
 * through InterestRateModelsHelper, while vega, theta and rho are written out here. Implied
 * volatility hands a HoLeeFunctionOfVolatility, refreshed with the current inputs, to a solver
 * that starts as Brent.
 */
using System;
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.InterestRateOptions.HoLee;

public class HoLeeModel : IPricingModel<HoLeePricingInput>
{
    private OptionType _optionType;
    /// <summary>
    /// _ndh and _ndh_sigmap hold the densities at h and h - sigmaP, which vega, theta and rho
    /// reuse; cumulative values are taken separately from the configured distribution.
    /// </summary>
    private double _bondPrincipal, _strike, _bondPrice, _bondPriceDTE, _interestRate,
        _timeToExpiration, _timeToMaturity, _volatility, _sigmaP, _h, _ndh, _ndh_sigmap;

    private readonly ImpliedVariableCalculator _ivCalculator;
    private HoLeeFunctionOfVolatility _functionOfVolatility;

    public HoLeeModel()
    {
        _ivCalculator = ImpliedCalculatorFactory.CreateImpliedVolatilityCalculator(ImpliedVolatilitySolverType.BRENT);
        // Setting the property rather than the field also builds _functionOfVolatility, so that
        // object exists before any implied-volatility call.
        CumulativeNormalDistribution = CumulativeNormalDistribution.PRECISION07;
        _hasBeenInitialized = false;
    }

    public double ImpliedVolatilityAccuracy
    {
        get => _ivCalculator.Accuracy;
        set => _ivCalculator.Accuracy = value;
    }

    public ImpliedVolatilitySolverType ImpliedVolatilitySolverType
    {
        get => _ivCalculator.SolverType;
        set => _ivCalculator.SolverType = value;
    }

    public double ImpliedVolatilityUpperBound
    {
        get => _ivCalculator.VariableDefinitionInterval.RightBound;
        set
        {
            // Only the right bound changes; the left bound is kept, and the new bound must pass
            // IsGreaterOrEqual against 1.
            _ivCalculator.VariableDefinitionInterval =
                new Interval(_ivCalculator.VariableDefinitionInterval.LeftBound,
                    ArgumentVerifier.IsGreaterOrEqual(value, 1, nameof(ImpliedVolatilityUpperBound)));
        }
    }

    private CumulativeNormalDistribution _cnd;

    public CumulativeNormalDistribution CumulativeNormalDistribution
    {
        get => _cnd;
        set
        {
            _cnd = ArgumentVerifier.IsNotNull(value, nameof(CumulativeNormalDistribution));
            // The volatility function holds its own distribution reference, so it is rebuilt
            // whenever the distribution changes and its cached inputs are lost;
            // CalculateImpliedVolatility therefore calls its Accept every time.
            _functionOfVolatility = new HoLeeFunctionOfVolatility(value);
        }
    }

    private bool _hasBeenInitialized;

    public void Accept(HoLeePricingInput inData)
    {
        ArgumentVerifier.IsNotNull(inData, nameof(inData));
        _optionType = inData.OptionType;
        _strike = inData.Strike;
        _bondPrincipal = inData.BondPrincipal;
        _bondPrice = inData.BondPrice;
        _bondPriceDTE = inData.BondPriceDTE;
        _timeToExpiration = inData.TimeToExpiration;
        _timeToMaturity = inData.TimeToMaturity;
        _volatility = inData.Volatility;

        // The rate is implied from the discount price to expiration: a bond price of 0.95 over one
        // year gives -ln(0.95) / 1 ≈ 0.0513.
        _interestRate = -Math.Log(_bondPriceDTE) / _timeToExpiration;
        // Example: volatility 0.01, maturity 5 and expiration 1 give sigmaP = 0.01 * 4 * 1 = 0.04.
        // When principal * bondPrice equals bondPriceDTE * strike, the log term is 0 and h =
        // sigmaP / 2 = 0.02.
        _sigmaP = _volatility * (_timeToMaturity - _timeToExpiration) * Math.Sqrt(_timeToExpiration);
        _h = Math.Log(_bondPrincipal * _bondPrice / (_bondPriceDTE * _strike)) / _sigmaP + _sigmaP * 0.5;
        _ndh = NormalDistribution.CalculateValue(_h);
        _ndh_sigmap = NormalDistribution.CalculateValue(_h - _sigmaP);
        _hasBeenInitialized = true;
    }

    public double CalculateTheoV()
    {
        ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
        return InterestRateModelsHelper.CalculateTheoV(_cnd, _optionType, _bondPrincipal, _strike, _bondPrice,
            _bondPriceDTE, _sigmaP, _h).IsValidOutput("Theoretical price.");
    }

    public double CalculateDelta()
    {
        ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");

        return InterestRateModelsHelper.CalculateDelta(_cnd, _optionType, _bondPrincipal, _strike, _bondPrice,
            _bondPriceDTE, _sigmaP, _h).IsValidOutput("Delta greek.");
    }

    public double CalculateGamma()
    {
        ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");

        return InterestRateModelsHelper.CalculateGamma(_bondPrincipal, _strike, _bondPrice,
            _bondPriceDTE, _sigmaP, _h).IsValidOutput("Gamma greek.");
    }

    public double CalculateVega()
    {
        ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
        // Both terms are divided by _volatility because sigmaP / volatility is the derivative of
        // sigmaP with respect to volatility.
        double vega = _bondPrincipal * _bondPrice * _ndh * (_sigmaP - _h) / _volatility +
                      _strike * _bondPriceDTE * _ndh_sigmap * _h / _volatility;

        return vega.IsValidOutput("Vega greek.");
    }

    public double CalculateTheta()
    {
        ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");

        double bond_timeTo = _interestRate / _sigmaP;

        double helperValue3 = _volatility * (_timeToMaturity - 3.0 * _timeToExpiration) * 0.5 / Math.Sqrt(_timeToExpiration);
        double helperValue1 = Math.Log(_bondPrincipal * _bondPrice / (_bondPriceDTE * _strike)) / (_sigmaP * _sigmaP) - bond_timeTo;
        double helperValue2 = 0.5 * helperValue3;
        // CumulativeNormalDistribution here is the same object as _cnd. The put branch uses 1 -
        // Nd2 as the cumulative value at sigmaP - h.
        double Nd2 = CumulativeNormalDistribution.Calculate(_h - _sigmaP);

        double theta;
        if (_optionType == OptionType.Call)
        {
            theta = _bondPrincipal * _bondPrice * _ndh * (-helperValue1 + helperValue2)
                    + _strike * _interestRate * _bondPriceDTE * Nd2
                    - _strike * _bondPriceDTE * _ndh_sigmap * (-helperValue1 - helperValue2);
        }
        else
        {
            theta = -_strike * _interestRate * _bondPriceDTE * (1.0 - Nd2)
                    + _strike * _bondPriceDTE * _ndh_sigmap * (helperValue1 + helperValue2)
                    - _bondPrincipal * _bondPrice * _ndh * (helperValue1 - helperValue2);
        }

        return theta.IsValidOutput("Theta greek.");
    }


    public double CalculateRho()
    {
        ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");

        double Nd1_forCalls = CumulativeNormalDistribution.Calculate(_h);
        double Nd2_forCalls = CumulativeNormalDistribution.Calculate(_h - _sigmaP);
        // This is negative whenever maturity exceeds expiration: expiration 1, maturity 5 and
        // sigmaP 0.04 give -4 / 0.04 = -100.
        double helperValueTTo_tauTo = (_timeToExpiration - _timeToMaturity) / _sigmaP;

        double rho;
        if (_optionType == OptionType.Call)
        {
            rho = (_bondPrincipal * _bondPrice *
                   (_ndh * helperValueTTo_tauTo - _timeToMaturity * Nd1_forCalls) +
                   _strike * _bondPriceDTE *
                   (_timeToExpiration * Nd2_forCalls - _ndh_sigmap * helperValueTTo_tauTo));
        }
        else
        {
            // The put branch replaces N(h) and N(h - sigmaP) with their complements 1 - N and
            // keeps the density terms unchanged.
            rho = _bondPrincipal * _bondPrice * (_timeToMaturity * (1 - Nd1_forCalls) + _ndh * helperValueTTo_tauTo) -
                  _strike * _bondPriceDTE * (_timeToExpiration * (1 - Nd2_forCalls) + _ndh_sigmap * helperValueTTo_tauTo);
        }

        return rho.IsValidOutput("Rho greek");
    }

    public double CalculateImpliedVolatility(double optionPrice)
    {
        ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
        // The current inputs are reloaded on every call, because the model's Accept does not pass
        // them on and a distribution change replaces this object.
        _functionOfVolatility.Accept(_optionType, _strike, _timeToExpiration, _timeToMaturity,
            _bondPrincipal, _bondPrice, _bondPriceDTE);
        // Passes the function and the target price to the configured solver;
        // ImpliedVolatilityUpperBound sets the right end of the solver's interval.
        return _ivCalculator.Calculate(_functionOfVolatility, optionPrice);
    }
}
