/*
 * Carries eleven option calculation inputs as text: six current values and five what-if
 * counterparts, with no what-if expiration date. Values are stored exactly as passed, without
 * parsing, trimming or null replacement, and cannot change after construction.
 */
namespace QUAREVIA.Options.OptionWindow.Domain
{
	public sealed class OptionCalculationParameterData
	{
		/// <summary>
		/// Shared instance in which every value is an empty string, for use when no parameters are
		/// available.
		/// </summary>
		public static readonly OptionCalculationParameterData Empty =
			new OptionCalculationParameterData(
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty);

		public OptionCalculationParameterData(
			string underlyingPrice,
			string daysToExpiration,
			string expirationDate,
			string volatility,
			string impliedVolatilityShift,
			string interestRate,
			string whatIfUndelryingPrice,
			string whatIfDaysToExpiration,
			string whatIfVolatility,
			string whatIfImpliedVolatilityShift,
			string whatIfInterestRate)
		{
			UnderlyingPrice = underlyingPrice;
			DaysToExpiration = daysToExpiration;
			ExpirationDate = expirationDate;
			Volatility = volatility;
			ImpliedVolatilityShift = impliedVolatilityShift;
			InterestRate = interestRate;
			// The argument whatIfUndelryingPrice feeds WhatIfUnderlyingPrice. Callers must keep
			// the argument order, because all eleven are strings and a swap would still compile.
			WhatIfUnderlyingPrice = whatIfUndelryingPrice;
			WhatIfDaysToExpiration = whatIfDaysToExpiration;
			WhatIfVolatility = whatIfVolatility;
			WhatIfImpliedVolatilityShift = whatIfImpliedVolatilityShift;
			WhatIfInterestRate = whatIfInterestRate;
		}

		public string UnderlyingPrice { get; private set; }

		public string DaysToExpiration { get; private set; }

		public string ExpirationDate { get; private set; }

		public string Volatility { get; private set; }

		public string ImpliedVolatilityShift { get; private set; }

		public string InterestRate { get; private set; }

		public string WhatIfUnderlyingPrice { get; private set; }

		public string WhatIfDaysToExpiration { get; private set; }

		public string WhatIfVolatility { get; private set; }

		public string WhatIfImpliedVolatilityShift { get; private set; }

		public string WhatIfInterestRate { get; private set; }
	}
}
