/*
 * Prices vanilla options under Black-Scholes with a cost-of-carry rate, giving price, greeks and
 * implied volatility. Accept takes a VanillaPricingInput and caches d1, d2, their normal
 * probabilities, the density at d1, and the discount and carry factors. Each Calculate method
 * combines these cached values and refuses to run before the first Accept. Puts reuse the call
 * formulas because Accept shifts the cached probabilities by -1. Implied volatility is solved
 * numerically, with Brent as the default solver, on a BlackScholesFunctionOfVolatility that shares
 * this model's normal distribution.
 */
using System;
using System.Diagnostics;
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.VanillaOptions.BlackScholes
{
	public class BlackScholesModel : IPricingModel<VanillaPricingInput>
	{
		public BlackScholesModel()
		{
			// The default solver type and interval come from the factory. The properties below
			// change accuracy, solver type and upper bound afterwards.
			_ivCalculator = ImpliedCalculatorFactory.CreateImpliedVolatilityCalculator(ImpliedVolatilitySolverType.BRENT);
			_cnd = CumulativeNormalDistribution.PRECISION07;
			_functionOfVolatility = new BlackScholesFunctionOfVolatility(_cnd);
			_hasBeenInitialized = false;
		}

		public double ImpliedVolatilityAccuracy
		{
			get
			{
				return _ivCalculator.Accuracy;
			}
			set
			{
				_ivCalculator.Accuracy = value;
			}
		}

		public ImpliedVolatilitySolverType ImpliedVolatilitySolverType
		{
			get
			{
				return _ivCalculator.SolverType;
			}
			set
			{
				_ivCalculator.SolverType = value;
			}
		}

		public double ImpliedVolatilityUpperBound
		{
			get
			{
				return _ivCalculator.VariableDefinitionInterval.RightBound;
			}
			set
			{
				// Keeps the current lower bound and replaces only the upper bound, which must be
				// at least 1.0.
				_ivCalculator.VariableDefinitionInterval = 
					new QUAREVIA.Framework.Math.NumericalMethodsContract.Interval( 
						_ivCalculator.VariableDefinitionInterval.LeftBound, 
						ArgumentVerifier.IsGreaterOrEqual( value, 1.0, "ImpliedVolatilityUpperBound" ) );
			}
		}

		public CumulativeNormalDistribution CumulativeNormalDistribution
		{
			get
			{
				return _cnd;
			}
			set
			{
				_cnd = ArgumentVerifier.IsNotNull( value, "CumulativeNormalDistribution" );
				// Also passed to the volatility function, so pricing and implied volatility always
				// use the same distribution.
				_functionOfVolatility.CumulativeNormalDistribution = _cnd;
			}
		}

		/// <summary>
		/// The internal accessors below expose the intermediates cached by Accept. They have no
		/// initialization check, so before the first Accept they return zeros.
		/// </summary>
		internal double DiscountFactor
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return _eToRT;
			}
		}

		internal double SquareRootOfTimeToExpiration
		{
			[DebuggerStepThrough]
			get
			{
				return _sqrtT;
			}
		}

		internal double VolatilityOverTimeToExpiration
		{
			[DebuggerStepThrough]
			get
			{
				return _vSqrtT;
			}
		}

		internal double D1
		{
			[DebuggerStepThrough]
			get
			{
				return _d1;
			}
		}

		internal double D2
		{
			[DebuggerStepThrough]
			get
			{
				return _d2;
			}
		}

		internal double ProbabilityDensityAtD1
		{
			[DebuggerStepThrough]
			get
			{
				return _nD1;
			}
		}

		/// <summary>
		/// For puts this value is N(d1) - 1, which equals -N(-d1).
		/// </summary>
		internal double OptionTypeAdjustedCNDAtD1
		{
			[DebuggerStepThrough]
			get
			{
				return _signedD1CND;
			}
		}

		internal double OptionTypeAdjustedCNDAtD2
		{
			[DebuggerStepThrough]
			get
			{
				return _signedD2CND;
			}
		}

		internal BlackScholesFunctionOfVolatility FunctionOfVolatility
		{
			[DebuggerStepThrough]
			get
			{
				return _functionOfVolatility;
			}
		}

		public void Accept( VanillaPricingInput inData )
		{
			ArgumentVerifier.IsNotNull( inData, "inData" );

			_optionType = inData.OptionType;
			_underlyingType = inData.UnderlyingType;
			_interestRate = inData.InterestRate;
			// Cost of carry comes from underlying type, interest rate, dividend yield and foreign
			// rate. It feeds into d1 and into the carry factor below.
			_costOfCarryRate = CostOfCarryRate.Calculate( _underlyingType, _interestRate, inData.DividendYield, inData.ForeignInterestRate );
			_underlyingPrice = inData.UnderlyingPrice;
			_strike = inData.Strike;
			_timeToExpiration = inData.TimeToExpiration;
			_volatility = inData.Volatility;

			_sqrtT = Math.Sqrt( _timeToExpiration );
			_vSqrtT = _volatility * _sqrtT;
			// Example: underlying 100, strike 100, carry 0.05, time 1, volatility 0.2. Then vSqrtT
			// is 0.2, d1 = 0.05 / 0.2 + 0.1 = 0.35, and d2 = 0.15.
			_d1 = (Math.Log( _underlyingPrice / _strike ) + _costOfCarryRate * _timeToExpiration) / _vSqrtT + _vSqrtT * 0.5;
			_signedD1CND = _cnd.Calculate( _d1 );
			_d2 = _d1 - _vSqrtT;
			_signedD2CND = _cnd.Calculate( _d2 );

			// Subtracting 1 turns N(d) into -N(-d). The call formula S·e^((b-r)T)·N(d1) -
			// K·e^(-rT)·N(d2) then yields the put price, and delta becomes negative.
			if( _optionType == OptionType.Put )
			{
				_signedD1CND -= 1.0;
				_signedD2CND -= 1.0;
			}

			_eToRT = Math.Exp( -_interestRate * _timeToExpiration );
			_xEToRT = _strike * _eToRT;
			// Carry factor e^((b - r)T). It equals 1 when the cost of carry matches the interest
			// rate.
			_eToBRT = Math.Exp( ( _costOfCarryRate - _interestRate ) * _timeToExpiration );
			_sEToBRT = _underlyingPrice * _eToBRT;
			_nD1 = NormalDistribution.CalculateValue( _d1 );
			// Set last, so the guard in each Calculate method passes only once all cached values
			// exist.
			_hasBeenInitialized = true;
		}

      public double CalculateTheoV()
      {
         ArgumentVerifier.ThrowNotAllowedOperation( _hasBeenInitialized, "Model was not initialized by any pricing data." );
			return ArgumentVerifier.IsValidOutput( _sEToBRT * _signedD1CND - _xEToRT * _signedD2CND, "Theoretical price" );
      }

      public double CalculateDelta()
      {
         ArgumentVerifier.ThrowNotAllowedOperation( _hasBeenInitialized, "Model was not initialized by any pricing data." );
			return ArgumentVerifier.IsValidOutput( _eToBRT * _signedD1CND , "Delta greek" );
      }

      public double CalculateGamma()
      {
         ArgumentVerifier.ThrowNotAllowedOperation( _hasBeenInitialized, "Model was not initialized by any pricing data." );
			// Gamma and vega use only the density, so they are the same for calls and puts.
			return ArgumentVerifier.IsValidOutput( _nD1 * _eToBRT / ( _underlyingPrice * _vSqrtT ), "Gamma greek" );
      }

      public double CalculateVega()
      {
         ArgumentVerifier.ThrowNotAllowedOperation( _hasBeenInitialized, "Model was not initialized by any pricing data." );
			return ArgumentVerifier.IsValidOutput( _sEToBRT * _nD1 * _sqrtT , "Vega greek" );
      }

      public double CalculateTheta()
      {
         ArgumentVerifier.ThrowNotAllowedOperation( _hasBeenInitialized, "Model was not initialized by any pricing data." );
			// The sign follows the derivative with respect to time to expiration. It is the
			// volatility term S·e^((b-r)T)·n(d1)·sigma / (2√T) plus the carry and interest terms,
			// with the signed probabilities handling puts.
			return ArgumentVerifier.IsValidOutput( _sEToBRT * _nD1 * _volatility / ( _sqrtT + _sqrtT ) +
				( _costOfCarryRate - _interestRate ) * _sEToBRT * _signedD1CND + _interestRate * _xEToRT * _signedD2CND,
				"Theta greek" );
      }

      public double CalculateRho()
      {
         ArgumentVerifier.ThrowNotAllowedOperation( _hasBeenInitialized, "Model was not initialized by any pricing data." );
			double res;
			// Futures use -T times the theoretical price. Other underlyings use T·K·e^(-rT) times
			// the signed N(d2), which is negative for puts.
			if( _underlyingType == UnderlyingType.Futures )
         {
				res = -_timeToExpiration * CalculateTheoV();
         }
			else
         {
		    res= _timeToExpiration * _xEToRT * _signedD2CND;
			}
		    
			return ArgumentVerifier.IsValidOutput(res, "Rho greek" );
      }

      public double CalculateImpliedVolatility( double optionPrice )
      {
      	ArgumentVerifier.ThrowNotAllowedOperation( _hasBeenInitialized, "Model was not initialized by any pricing data." );
			// Loads the function with the inputs from the last Accept before solving. The input
			// volatility plays no part, since the solver varies it.
			_functionOfVolatility.Accept( _optionType, _interestRate, _costOfCarryRate, _underlyingPrice, _strike, _timeToExpiration );
			return _ivCalculator.Calculate( _functionOfVolatility, optionPrice );
		}

		OptionType _optionType;
		UnderlyingType _underlyingType;
		double _costOfCarryRate;
		double _underlyingPrice;
		double _strike;
		double _timeToExpiration;
		double _volatility;
		double _interestRate;
		double _sqrtT;
		double _vSqrtT;
		double _d1;
		double _d2;
		double _signedD1CND;
		double _signedD2CND;
		double _eToRT;
		double _xEToRT;
		double _eToBRT;
		double _sEToBRT;
		double _nD1;
		readonly ImpliedVariableCalculator _ivCalculator;
		CumulativeNormalDistribution _cnd;
		readonly BlackScholesFunctionOfVolatility _functionOfVolatility;
		bool _hasBeenInitialized;
	}
}
