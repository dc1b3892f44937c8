/*
 * Holds and checks the inputs for a Ho-Lee bond option price. Each public setter stores the value
 * returned by an ArgumentVerifier check: strike, principal and both bond prices must be greater
 * than 0, the two times and volatility greater than or equal to 0, and the option type a defined
 * enum member. The public constructor assigns through these setters.
 */
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.InterestRateOptions.HoLee;

using System.Diagnostics;

/// <summary>
/// DebuggerStepThrough makes the debugger step over this class's members instead of into them.
/// </summary>
[DebuggerStepThrough]
public sealed class HoLeePricingInput
{
    private OptionType _optionType;
    private double _bondPrincipal;
    private double _strike;
    private double _bondPrice;
    private double _bondPriceDTE;
    private double _timeToExpiration;
    private double _timeToMaturity;
    private double _volatility;

    /// <summary>
    /// The argument order differs from the property order: bondPriceDTE comes before bondPrice, and
    /// the times and volatility come before both prices.
    /// </summary>
    public HoLeePricingInput(OptionType optionType, double bondPrincipal, double strike, double timeToExpiration,
        double timeToMaturity, double volatility, double bondPriceDTE, double bondPrice)
    {
        OptionType = optionType;
        BondPrincipal = bondPrincipal;
        Strike = strike;
        TimeToExpiration = timeToExpiration;
        TimeToMaturity = timeToMaturity;
        Volatility = volatility;
        BondPriceDTE = bondPriceDTE;
        BondPrice = bondPrice;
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

    public double BondPrice
    {
        get => _bondPrice;
        set => _bondPrice = ArgumentVerifier.IsGreater(value, 0, nameof(BondPrice));
    }

    public double BondPriceDTE
    {
        get => _bondPriceDTE;
        set => _bondPriceDTE = ArgumentVerifier.IsGreater(value, 0, nameof(BondPriceDTE));
    }

    public double TimeToExpiration
    {
        get => _timeToExpiration;
        set => _timeToExpiration = ArgumentVerifier.IsGreaterOrEqual(value, 0, nameof(TimeToExpiration));
    }

    public double TimeToMaturity
    {
        get => _timeToMaturity;
        set => _timeToMaturity = ArgumentVerifier.IsGreaterOrEqual(value, 0, nameof(TimeToMaturity));
    }

    public double Volatility
    {
        get => _volatility;
        set => _volatility = ArgumentVerifier.IsGreaterOrEqual(value, 0, nameof(Volatility));
    }

    /// <summary>
    /// This constructor leaves every field at its default and runs no checks, so strike and prices
    /// stay 0 until the properties are set.
    /// </summary>
    internal HoLeePricingInput()
    {
    }

    /// <summary>
    /// Hides object.MemberwiseClone with a typed copy; every field is a value type, so the copy
    /// shares no state with the original.
    /// </summary>
    internal new HoLeePricingInput MemberwiseClone()
    {
        return (HoLeePricingInput)base.MemberwiseClone();
    }
}
