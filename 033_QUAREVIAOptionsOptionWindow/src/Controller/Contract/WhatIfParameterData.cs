/*
 * Immutable set of five what-if inputs, each already formatted as display text: underlying price,
 * volatility, implied volatility shift, interest rate and days to expiration.
 */
namespace QUAREVIA.Options.OptionWindow.Controller.Contract {

  public sealed class WhatIfParameterData {

    public WhatIfParameterData(string formattedUnderlyingPrice, string formattedVolatility, string formattedImpliedVolatilityShift, string formattedInterestRate, string formattedDaysToExpiration) {
      FormattedUnderlyingPrice = formattedUnderlyingPrice;
      FormattedVolatility = formattedVolatility;
      FormattedImpliedVolatilityShift = formattedImpliedVolatilityShift;
      FormattedInterestRate = formattedInterestRate;
      FormattedDaysToExpiration = formattedDaysToExpiration;
    }

    public string FormattedUnderlyingPrice { get; private set; }

    public string FormattedVolatility { get; private set; }

    public string FormattedImpliedVolatilityShift { get; private set; }
    
    public string FormattedInterestRate { get; private set; }
    
    public string FormattedDaysToExpiration { get; private set; }

    /// <summary>
    /// Shared placeholder with every field set to an empty string rather than null, so callers can
    /// read the fields without null checks.
    /// </summary>
    public static readonly WhatIfParameterData Empty = new WhatIfParameterData(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

  }
  
}
