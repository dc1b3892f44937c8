/*
 * Prices a bond option under a Vasicek short-rate model. Accept copies a VasicekPricingInput and
 * derives the B factors, the bond prices to expiration (_pOfT) and to maturity (_pOfTau), sigmaP
 * and h; price, delta, gamma and rho are built from these. Vega and theta are numerical first
 * derivatives of the price with step STEP, taken over volatility or over time to expiration
 * through delegates built in the constructor. Implied volatility hands
 * VasicekFunctionOfVolatility, which calls back into this instance, to a solver that starts as
 * Brent.
 */
using System;
using QUAREVIA.Framework.Math.NumericalMethods.Differentiation;
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.InterestRateOptions.Vasicek;

public sealed class VasicekModel : IPricingModel<VasicekPricingInput>
{
    private OptionType _optionType;
    private double _strike;
    private double _bondPrincipal;
    private double _interestRate;
    private double _timeToExpiration;
    private double _volatility;
    private double _timeToMaturity;
    private double _speedOfMeanReversion;
    private double _meanRevisionLevel;

    private double _bOfT;
    private double _bOfTau;
    private double _pOfT;
    private double _pOfTau;
    private double _expOfBOfTR;
    private double _expOfBOfTauR;
    private double _d;
    private double _sigmaP;
    private double _h;
    private double _sqrOfSpeedOfMeanReversion;
    /// <summary>
    /// The delegates are built once, so each differentiation call reuses them instead of converting
    /// the method group again.
    /// </summary>
    private readonly FunctionMethod1D _calculateTheoVAtTimeToExpiration;
    private readonly FunctionMethod1D _calculateTheoVAtVolatility;
    /// <summary>
    /// This step is handed to the differentiation in both volatility and time to expiration.
    /// </summary>
    private const double STEP = 0.0000100000;

    private readonly ImpliedVariableCalculator _ivCalculator;
    private readonly VasicekFunctionOfVolatility _functionOfVolatility;

    public VasicekModel()
    {
        _ivCalculator = ImpliedCalculatorFactory.CreateImpliedVolatilityCalculator(ImpliedVolatilitySolverType.BRENT);
        // The function keeps only the reference and reads the model's state when it is evaluated,
        // so it always sees the inputs from the latest Accept.
        _functionOfVolatility = new VasicekFunctionOfVolatility(this);
        _cumulativeNormalDistribution = CumulativeNormalDistribution.PRECISION07;
        _centralDifferentiation = new CentralDifferentiation();
        _calculateTheoVAtTimeToExpiration = CalculateTheoVAtTimeToExpiration;
        _calculateTheoVAtVolatility = CalculateTheoVAtVolatility;
        _hasBeenInitialized = false;
    }

    private CumulativeNormalDistribution _cumulativeNormalDistribution;

    public CumulativeNormalDistribution CumulativeNormalDistribution
    {
        get => _cumulativeNormalDistribution;
        set => _cumulativeNormalDistribution = ArgumentVerifier.IsNotNull(value, nameof(CumulativeNormalDistribution));
    }

    public ImpliedVolatilitySolverType ImpliedVolatilitySolverType
    {
        get => _ivCalculator.SolverType;
        set => _ivCalculator.SolverType = value;
    }

    public double ImpliedVolatilityAccuracy
    {
        get => _ivCalculator.Accuracy;
        set => _ivCalculator.Accuracy = value;
    }

    public double ImpliedVolatilityUpperBound
    {
        get => _ivCalculator.VariableDefinitionInterval.RightBound;
        set
        {
            _ivCalculator.VariableDefinitionInterval =
                new Interval(_ivCalculator.VariableDefinitionInterval.LeftBound,
                    ArgumentVerifier.IsGreaterOrEqual(value, 1, nameof(ImpliedVolatilityUpperBound)));
        }
    }

    private bool _hasBeenInitialized;

    public void Accept(VasicekPricingInput inData)
    {
        ArgumentVerifier.IsNotNull(inData, nameof(inData));
        _optionType = inData.OptionType;
        _strike = inData.Strike;
        _bondPrincipal = inData.BondPrincipal;
        _timeToExpiration = inData.TimeToExpiration;
        _interestRate = inData.InterestRate;
        _volatility = inData.Volatility;
        _timeToMaturity = inData.TimeToMaturity;
        _speedOfMeanReversion = inData.SpeedOfMeanReversion;
        _meanRevisionLevel = inData.MeanReversionLevel;
        _sqrOfSpeedOfMeanReversion = _speedOfMeanReversion * _speedOfMeanReversion;

        _bOfT = calculateBOfT(_timeToExpiration);
        // This is the same formula as calculateBOfT, taken at maturity; with speed 0.1 and time 1
        // it gives (1 - e^-0.1) / 0.1 ≈ 0.9516.
        _bOfTau = (1 - Math.Exp(-_speedOfMeanReversion * _timeToMaturity)) / _speedOfMeanReversion;
        _expOfBOfTR = Math.Exp(-_bOfT * _interestRate);
        _expOfBOfTauR = Math.Exp(-_bOfTau * _interestRate);
        // Bond prices are A * exp(-B * r) and depend on volatility only through A, which is why
        // the price-at-volatility path recomputes A but reuses the cached exponentials.
        _pOfT = calculateAOfT(_volatility, _bOfT, _timeToExpiration) * _expOfBOfTR;
        _pOfTau = calculatePOfTau(_volatility);
        _d = calculateD(_timeToExpiration);
        // Example: speed 0.1, maturity 5 and expiration 1 give D ≈ 3.297 * 0.952 ≈ 3.14, so
        // volatility 0.01 yields sigmaP ≈ 0.0314.
        _sigmaP = _volatility * _d;
        _h = calculateH(_pOfTau, _pOfT, _sigmaP);
        _hasBeenInitialized = true;
    }

    /// <summary>
    /// Returns the price of the bond maturing at expiration as computed by the last Accept; it is 0
    /// before any Accept.
    /// </summary>
    internal double BondPriceDTE => _pOfT;

    /// <summary>
    /// Recomputes every value that depends on volatility (both bond prices, sigmaP and h) and
    /// reuses B and the exp(-B * r) factors. It checks no initialization and reads whatever Accept
    /// last stored.
    /// </summary>
    internal double CalculateTheoVAtVolatility(double volatility)
    {
        double bondPriceDTE = calculateAOfT(volatility, _bOfT, _timeToExpiration) * _expOfBOfTR;
        double bondPriceTTo = calculatePOfTau(volatility);
        double sigmaP = volatility * _d;
        double h = calculateH(bondPriceTTo, bondPriceDTE, sigmaP);
        return InterestRateModelsHelper.CalculateTheoV(_cumulativeNormalDistribution, _optionType, _bondPrincipal,
            _strike, bondPriceTTo, bondPriceDTE, sigmaP, h);
    }

    /// <summary>
    /// Varies only the expiration: B, the expiration bond price and D are recomputed, while
    /// _pOfTau, the volatility and _timeToMaturity stay as accepted.
    /// </summary>
    internal double CalculateTheoVAtTimeToExpiration(double timeToExpiration)
    {
        double bOfT = calculateBOfT(timeToExpiration);
        double bondPriceDTE = calculateAOfT(_volatility, bOfT, timeToExpiration) * Math.Exp(-bOfT * _interestRate);
        double sigmaP = _volatility * calculateD(timeToExpiration);
        double h = calculateH(_pOfTau, bondPriceDTE, sigmaP);

        return InterestRateModelsHelper.CalculateTheoV(_cumulativeNormalDistribution, _optionType, _bondPrincipal,
            _strike, _pOfTau, bondPriceDTE, sigmaP, h);
    }

    internal double CalculateVega(double volatility)
    {
        // Serves both CalculateVega and the solver's derivative through
        // VasicekFunctionOfVolatility.
        return _centralDifferentiation.CalculateFirstDerivative(_calculateTheoVAtVolatility, volatility, STEP);
    }

    public double CalculateTheoV()
    {
        ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
        return CalculateTheoVAtVolatility(_volatility).IsValidOutput("Theoretical price");
    }
    public double CalculateDelta()
    {
        ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");

        return InterestRateModelsHelper.CalculateDelta(_cumulativeNormalDistribution, _optionType, _bondPrincipal,
            _strike, _pOfTau, _pOfT, _sigmaP, _h).IsValidOutput("Delta greek");
    }

    public double CalculateGamma()
    {
        ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");

        return InterestRateModelsHelper.CalculateGamma(_bondPrincipal, _strike, _pOfTau, _pOfT,
            _sigmaP, _h).IsValidOutput("Gamma greek");
    }

    public double CalculateVega()
    {
        ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
        return CalculateVega(_volatility).IsValidOutput("Vega greek");
    }

    private readonly CentralDifferentiation _centralDifferentiation;

    public double CalculateTheta()
    {
        ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");

        // The derivative is taken with respect to time to expiration, as fed to
        // CalculateTheoVAtTimeToExpiration.
        return _centralDifferentiation.CalculateFirstDerivative(_calculateTheoVAtTimeToExpiration,
            _timeToExpiration, STEP).IsValidOutput("Theta greek");
    }

    public double CalculateRho()
    {
        ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");

        // B grows with time for a positive speed, so when expiration comes before maturity this
        // factor is negative.
        double helperValue1 = (_bOfT - _bOfTau) / _sigmaP;

        double Nd2;
        double Nd3;

        if (_optionType == OptionType.Call)
        {
            Nd2 = _cumulativeNormalDistribution.Calculate(_h);
            Nd3 = _cumulativeNormalDistribution.Calculate(_h - _sigmaP);
        }
        else
        {
            // For puts the cumulative terms become -N(-h) and -N(sigmaP - h), so the single return
            // expression below serves both option types.
            Nd2 = -_cumulativeNormalDistribution.Calculate(-_h);
            Nd3 = -_cumulativeNormalDistribution.Calculate(-_h + _sigmaP);
        }

        return (_bondPrincipal * _pOfTau *
                (NormalDistribution.CalculateValue(_h) * helperValue1 - _bOfTau * Nd2) +
                _strike * _pOfT * (_bOfT * Nd3 -
                                   NormalDistribution.CalculateValue(_h - _sigmaP) * helperValue1))
            .IsValidOutput("Rho greek");
    }

    public double CalculateImpliedVolatility(double optionPrice)
    {
        ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
        return _ivCalculator.Calculate(_functionOfVolatility, optionPrice);
    }

    private double calculatePOfTau(double volatility)
    {
        return calculateAOfTau(volatility) * _expOfBOfTauR;
    }

    private double calculateH(double pOfTau, double pOfT, double sigmaP)
    {
        // Computes ln(principal * pOfTau / (pOfT * strike)) / sigmaP + sigmaP / 2; when principal
        // * pOfTau equals pOfT * strike, h is sigmaP / 2.
        return Math.Log(_bondPrincipal * pOfTau / (pOfT * _strike)) / sigmaP + 0.5 * sigmaP;
    }

    private double calculateAOfT(double volatility, double bOfT, double timeToExpiration)
    {
        return calculateA(volatility, bOfT, timeToExpiration);
    }

    private double calculateAOfTau(double volatility)
    {
        return calculateA(volatility, _bOfTau, _timeToMaturity);
    }

    private double calculateA(double volatility, double b, double time)
    {
        // Computes exp((b - time) * (level - v^2 / (2 * speed^2)) - v^2 * b^2 / (4 * speed)); the
        // sum of the two squared speeds is 2 * speed^2, so speed 0.1 gives a divisor of 0.02.
        return Math.Exp((b - time) * (_meanRevisionLevel -
                                      volatility * volatility / (_sqrOfSpeedOfMeanReversion + _sqrOfSpeedOfMeanReversion))
                        - volatility * volatility * b * b / (4.0 * _speedOfMeanReversion));
    }

    private double calculateBOfT(double timeToExpiration)
    {
        return (1 - Math.Exp(-_speedOfMeanReversion * timeToExpiration)) / _speedOfMeanReversion;
    }

    private double calculateD(double timeToExpiration)
    {
        // Computes (1 - e^(-speed * (maturity - t))) / speed * sqrt((1 - e^(-2 * speed * t)) / (2
        // * speed)); the speed must be non-zero, which VasicekPricingInput enforces by requiring
        // it greater than 0.
        return (1 - Math.Exp(-_speedOfMeanReversion * (_timeToMaturity - timeToExpiration))) *
               Math.Sqrt((1 - Math.Exp(-2.0 * _speedOfMeanReversion * timeToExpiration)) /
                         (_speedOfMeanReversion + _speedOfMeanReversion)) /
               _speedOfMeanReversion;
    }
}
