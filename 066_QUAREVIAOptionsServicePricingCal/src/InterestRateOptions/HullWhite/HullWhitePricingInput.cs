/*
 * Holds the inputs for HullWhiteModel.Accept and checks each one as it is set. Strike, principal
 * and both bond prices must be positive, while times, volatility and speed of mean reversion may
 * be zero. The public constructor assigns through the properties, so every value is checked. The
 * internal parameterless constructor checks nothing and leaves the defaults in place.
 */
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.InterestRateOptions.HullWhite
{
	[DebuggerStepThrough]
	public sealed class  HullWhitePricingInput
	{
		private OptionType _optionType;
		private double _strike;
		private double _bondPrincipal;
		/// <summary>
		/// Bond price to the option's expiration; the model takes its log to derive the interest
		/// rate.
		/// </summary>
		private double _bondPriceDTE;
		/// <summary>
		/// Bond price to the bond's maturity, used as the numerator of the model's log term.
		/// </summary>
		private double _bondPrice;
		private double _timeToExpiration;
		private double _volatility;
		private double _timeToMaturity;
		private double _speedOfMeanReversion;

		/// <summary>
		/// bondPrice and bondPriceDTE come last among the parameters, in that order, unlike the
		/// field order.
		/// </summary>
		public HullWhitePricingInput(OptionType optionType, double strike, double timeToExpiration,
			double volatility, double bondPrincipal, double timeToMaturity,
			double speedOfMeanReversion, double bondPrice, double bondPriceDTE)
		{
			OptionType = optionType;
            Strike = strike;
			TimeToExpiration = timeToExpiration;
			Volatility = volatility;
			BondPrincipal = bondPrincipal;
			TimeToMaturity = timeToMaturity;
			SpeedOfMeanReversion = speedOfMeanReversion;
            BondPrice = bondPrice;
            BondPriceDTE = bondPriceDTE;
		}

		internal HullWhitePricingInput()
		{
		}

				public OptionType OptionType
		{
			get
			{
				return _optionType;
			}
			set
			{
				_optionType = ArgumentVerifier.ArgumentDefinedInEnum(value, "OptionType");
			}
		}

				public double Strike
		{
			get
			{
				return _strike;
			}
			set
			{
				_strike = ArgumentVerifier.IsGreater(value, 0, "Strike");
			}
		}

				public double BondPrincipal
		{
			get
			{
				return _bondPrincipal;
			}
			set
			{
				_bondPrincipal = ArgumentVerifier.IsGreater(value, 0, "BondPrincipal");
			}
		}

		public double BondPriceDTE
		{
			get
			{
				return _bondPriceDTE;
			}
			set
			{
				// Must be positive because the model takes its log and also divides by it.
				_bondPriceDTE = ArgumentVerifier.IsGreater(value, 0, "BondPriceDTE");
			}
		}

		public double BondPrice
		{
			get
			{
				return _bondPrice;
			}
			set
			{
				_bondPrice = ArgumentVerifier.IsGreater(value, 0, "BondPrice");
			}
		}

				public double TimeToExpiration
		{
			get
			{
				return _timeToExpiration;
			}
			set
			{
				_timeToExpiration = ArgumentVerifier.IsGreaterOrEqual(value, 0, "TimeToExpiration");
			}
		}

				public double Volatility
		{
			get
			{
				return _volatility;
			}
			set
			{
				_volatility = ArgumentVerifier.IsGreaterOrEqual(value, 0, "Volatility");
			}
		}

				public double TimeToMaturity
		{
			get
			{
				return _timeToMaturity;
			}
			set
			{
				_timeToMaturity = ArgumentVerifier.IsGreaterOrEqual(value, 0, "TimeToMaturity");
			}
		}

				public double SpeedOfMeanReversion
		{
			get
			{
				return _speedOfMeanReversion;
			}
			set
			{
				_speedOfMeanReversion = ArgumentVerifier.IsGreaterOrEqual(value, 0, "SpeedOfMeanReversion");
			}
		}

		/// <summary>
		/// Shallow copy; every field is a value type, so the copy can be changed without affecting
		/// the original.
		/// </summary>
		internal new HullWhitePricingInput MemberwiseClone()
		{
			return (HullWhitePricingInput)base.MemberwiseClone();
		}
	}
}
