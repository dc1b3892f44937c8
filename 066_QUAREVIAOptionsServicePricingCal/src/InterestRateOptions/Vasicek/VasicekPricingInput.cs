/*
 * Holds and checks the inputs for a Vasicek bond option price. Each public setter stores the value
 * returned by an ArgumentVerifier check: strike, principal and speed of mean reversion must be
 * greater than 0; interest rate, both times, volatility and mean-reversion level must be greater
 * than or equal to 0; and the option type must be a defined enum member. The public constructor
 * assigns through these setters.
 */
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.InterestRateOptions.Vasicek;

using System.Diagnostics;

/// <summary>
/// DebuggerStepThrough makes the debugger step over these accessors instead of into them.
/// </summary>
[DebuggerStepThrough]
public sealed class VasicekPricingInput
{
    private OptionType _optionType;
    private double _strike;
    private double _bondPrincipal;
    private double _interestRate;
    private double _timeToExpiration;
    private double _volatility;
    private double _timeToMaturity;
    private double _speedOfMeanReversion;
    private double _meanReversionLevel;

    /// <summary>
    /// The arguments come in the order strike, rate, expiration, volatility, principal, maturity,
    /// speed, level, which is not the order of the fields.
    /// </summary>
    public VasicekPricingInput(OptionType optionType, double strike, double interestRate, double timeToExpiration,
        double volatility, double bondPrincipal, double timeToMaturity, double speedOfMeanReversion,
        double meanReversionLevel)
    {
        OptionType = optionType;
        Strike = strike;
        InterestRate = interestRate;
        TimeToExpiration = timeToExpiration;
        Volatility = volatility;
        BondPrincipal = bondPrincipal;
        TimeToMaturity = timeToMaturity;
        SpeedOfMeanReversion = speedOfMeanReversion;
        MeanReversionLevel = meanReversionLevel;
    }

    /// <summary>
    /// This constructor leaves all fields at their defaults, including a speed of 0 that the public
    /// setter would reject, so set the properties before use.
    /// </summary>
    internal VasicekPricingInput()
    {
    }

    public OptionType OptionType
    {
        get => _optionType;
        set => _optionType = ArgumentVerifier.ArgumentDefinedInEnum(value, nameof(OptionType));
    }

    public double Strike
    {
        get => _strike;
        set => _strike = ArgumentVerifier.IsGreater(value, 0, nameof(Strike));
    }

    public double BondPrincipal
    {
        get => _bondPrincipal;
        set => _bondPrincipal = ArgumentVerifier.IsGreater(value, 0, nameof(BondPrincipal));
    }

    public double InterestRate
    {
        get => _interestRate;
        set => _interestRate = ArgumentVerifier.IsGreaterOrEqual(value, 0, nameof(InterestRate));
    }

    public double TimeToExpiration
    {
        get => _timeToExpiration;
        set => _timeToExpiration = ArgumentVerifier.IsGreaterOrEqual(value, 0, nameof(TimeToExpiration));
    }

    public double Volatility
    {
        get => _volatility;
        set => _volatility = ArgumentVerifier.IsGreaterOrEqual(value, 0, nameof(Volatility));
    }

    public double TimeToMaturity
    {
        get => _timeToMaturity;
        set => _timeToMaturity = ArgumentVerifier.IsGreaterOrEqual(value, 0, nameof(TimeToMaturity));
    }

    public double SpeedOfMeanReversion
    {
        get => _speedOfMeanReversion;
        // The speed must be strictly positive because VasicekModel divides by it when computing B,
        // A and D.
        set => _speedOfMeanReversion = ArgumentVerifier.IsGreater(value, 0, nameof(SpeedOfMeanReversion));
    }

    public double MeanReversionLevel
    {
        get => _meanReversionLevel;
        set => _meanReversionLevel = ArgumentVerifier.IsGreaterOrEqual(value, 0, nameof(MeanReversionLevel));
    }

    /// <summary>
    /// Returns a typed shallow copy; every field is a value type, so the clone is independent of
    /// the original.
    /// </summary>
    internal new VasicekPricingInput MemberwiseClone()
    {
        return (VasicekPricingInput)base.MemberwiseClone();
    }
}
