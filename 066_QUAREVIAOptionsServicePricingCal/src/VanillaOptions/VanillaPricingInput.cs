/*
 * Holds and checks the inputs for vanilla option pricing. Enumeration values must be defined, and
 * rates, yield, time and volatility must be non-negative. Underlying price and strike must be
 * positive unless the instance was built with verifyPositivePrice false. The flag is fixed at
 * construction and carried along by DeepCopy and MemberwiseClone, so copies keep the same rule.
 */
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.VanillaOptions
{
	[DebuggerStepThrough]
	public sealed class VanillaPricingInput
	{
		/// <summary>
		/// This overload always turns on the positive-price check for underlying price and strike.
		/// </summary>
		public VanillaPricingInput(OptionType optionType, UnderlyingType underlyingType, double underlyingPrice, double strike, double timeToExpiration, double interestRate, double volatility, double foreignInterestRate, double dividendYield, ExerciseType exerciseType) :
			this(optionType, underlyingType, underlyingPrice, strike, timeToExpiration, interestRate, volatility, foreignInterestRate, dividendYield, exerciseType, true)
		{
		}

		public VanillaPricingInput(OptionType optionType, UnderlyingType underlyingType, double underlyingPrice, double strike, double timeToExpiration, double interestRate, double volatility, double foreignInterestRate, double dividendYield, ExerciseType exerciseType, bool verifyPositivePrice)
		{
			// Must be set before UnderlyingPrice and Strike are assigned, because their setters
			// read it; if set later they would see the default false and skip the check.
			_verifyPositivePrice = verifyPositivePrice;
			OptionType = optionType;
			UnderlyingType = underlyingType;
			UnderlyingPrice = underlyingPrice;
			Strike = strike;
			TimeToExpiration = timeToExpiration;
			InterestRate = interestRate;
			Volatility = volatility;
			ForeignInterestRate = foreignInterestRate;
			DividendYield = dividendYield;
			ExerciseType = exerciseType;
		}

		public VanillaPricingInput(VanillaPricingInput pricingInput)
		{
			ArgumentVerifier.IsNotNull(pricingInput, "pricingInput");
			// Copies fields directly from the source, so its values are taken as they are and its
			// flag is kept.
			DeepCopy(pricingInput);
		}

		public ExerciseType ExerciseType
		{
			get
			{
				return _exerciseType;
			}
			set
			{
				_exerciseType = ArgumentVerifier.ArgumentDefinedInEnum(value, "ExerciseType");
			}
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

		public UnderlyingType UnderlyingType
		{
			get
			{
				return _underlyingType;
			}
			set
			{
				_underlyingType = ArgumentVerifier.ArgumentDefinedInEnum(value, "UnderlyingType");
			}
		}

		public double UnderlyingPrice
		{
			get
			{
				return _underlyingPrice;
			}
			set
			{
				// With the flag off, any value is stored, including zero or a negative price.
				_underlyingPrice = _verifyPositivePrice ? ArgumentVerifier.IsGreater(value, 0, "UnderlyingPrice") : value;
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
				_strike = _verifyPositivePrice ? ArgumentVerifier.IsGreater(value, 0, "Strike") : value;
			}
		}

		public double InterestRate
		{
			get
			{
				return _interestRate;
			}
			set
			{
				_interestRate = ArgumentVerifier.IsGreaterOrEqual(value, 0, "InterestRate");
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

		public double DividendYield
		{
			get
			{
				return _dividendYield;
			}
			set
			{
				_dividendYield = ArgumentVerifier.IsGreaterOrEqual(value, 0, "DividendYield");
			}
		}

		public double ForeignInterestRate
		{
			get
			{
				return _foreignInterestRate;
			}
			set
			{
				_foreignInterestRate = ArgumentVerifier.IsGreaterOrEqual(value, 0, "ForeignInterestRate");
			}
		}


		/// <summary>
		/// Writes fields directly and bypasses the setter checks; it reads the private flag
		/// straight from the source instance.
		/// </summary>
		internal void DeepCopy(VanillaPricingInput inData)
		{
			ArgumentVerifier.IsNotNull<VanillaPricingInput>(inData, "inData");

			_optionType = inData.OptionType;
			_underlyingType = inData.UnderlyingType;
			_underlyingPrice = inData.UnderlyingPrice;
			_strike = inData.Strike;
			_timeToExpiration = inData.TimeToExpiration;
			_interestRate = inData.InterestRate;
			_volatility = inData.Volatility;
			_foreignInterestRate = inData.ForeignInterestRate;
			_dividendYield = inData.DividendYield;
			_exerciseType = inData.ExerciseType;
			_verifyPositivePrice = inData._verifyPositivePrice;
		}

		/// <summary>
		/// Leaves all values at their defaults without checking them, with the positive-price check
		/// on for later assignments.
		/// </summary>
		internal VanillaPricingInput() : this(true)
		{
		}

		internal VanillaPricingInput(bool verifyPositivePrice)
		{
			_verifyPositivePrice = verifyPositivePrice;
		}

		/// <summary>
		/// Shallow copy; all fields are value types, so the copy is independent of the original.
		/// </summary>
		internal new VanillaPricingInput MemberwiseClone()
		{
			return (VanillaPricingInput)base.MemberwiseClone();
		}

		private ExerciseType _exerciseType;
		private OptionType _optionType;
		private UnderlyingType _underlyingType;
		private double _underlyingPrice;
		private double _strike;
		private double _interestRate;
		private double _timeToExpiration;
		private double _volatility;
		private double _dividendYield;
        private double _foreignInterestRate;
        private bool _verifyPositivePrice;
	}
}
