/*
 * Prices options on a zero-coupon bond under the Hull-White model and computes their Greeks and
 * implied volatility. Accept copies a HullWhitePricingInput into fields and precomputes the
 * bond-price volatility sigmaP, the term h, and the normal density and cumulative values at h and
 * at h minus sigmaP. The Calculate methods then read these cached values, so Accept must run
 * before any of them. TheoV, Delta and Gamma are passed on to InterestRateModelsHelper, while
 * Theta and Rho are worked out here. Implied volatility comes from the configured solver, which
 * works through a function object that holds this model.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.InterestRateOptions.HullWhite
{
	public sealed class HullWhiteModel : IPricingModel<HullWhitePricingInput>
	{		
		private CumulativeNormalDistribution _cumulativeNormalDistribution;
		private OptionType _optionType;
		private double _strike;
		private double _interestRate;
		private double _bondPrincipal;
		private double _pOfT;
		private double _pOfTau;
		private double _timeToExpiration;
		private double _volatility;
		private double _timeToMaturity;
		private double _speedOfMeanReversion;

		/// <summary>
		/// Depends only on the speed of mean reversion and the two times, so the volatility
		/// overloads can rescale it by any trial volatility without recomputing it.
		/// </summary>
		private double _sigmaPWithoutVolatility;
		private double _sigmaP;
		private double _h;
		private double _ln;
		private double _hMinusSigmaP;
		/// <summary>
		/// Time from expiration to maturity divided by sigmaP; only CalculateRho reads it.
		/// </summary>
		private double _timeDiff;
		private double _normDistrOfH;
		private double _normDistrOfHMinusSigmaP;
		private double _cumNormDistrOfH;
		private double _cumNormDistrOfHMinusSigmaP;

		/// <summary>
		/// Only Accept sets this flag, and every public Calculate method checks it first.
		/// </summary>
		private bool _hasBeenInitialized;

		private readonly ImpliedVariableCalculator _ivCalculator;
		private readonly HullWhiteFunctionOfVolatility _functionOfVolatility;

		public HullWhiteModel()
		{
			// Starts with the Brent solver; the solver type, accuracy and upper bound properties
			// below change this calculator in place.
			_ivCalculator = ImpliedCalculatorFactory.CreateImpliedVolatilityCalculator(ImpliedVolatilitySolverType.BRENT);
			_cumulativeNormalDistribution = CumulativeNormalDistribution.PRECISION07;

			_functionOfVolatility = new HullWhiteFunctionOfVolatility(this);
			_hasBeenInitialized = false;
		}

				/// <summary>
				/// Setting this after Accept changes TheoV and Delta, which pass it on, but not the
				/// cumulative values that Theta and Rho reuse from the last Accept.
				/// </summary>
				public CumulativeNormalDistribution CumulativeNormalDistribution
		{
			get
			{
				return _cumulativeNormalDistribution;
			}
			set
			{
				_cumulativeNormalDistribution = ArgumentVerifier.IsNotNull(value, "CumulativeNormalDistribution");
			}
		}

				public ImpliedVolatilitySolverType ImpliedVolatilitySolverType
		{
			get { return _ivCalculator.SolverType; }
			set { _ivCalculator.SolverType = value; }
		}

				public double ImpliedVolatilityAccuracy
		{
			get { return _ivCalculator.Accuracy; }
			set { _ivCalculator.Accuracy = value; }
		}

				public double ImpliedVolatilityUpperBound
		{
			get { return _ivCalculator.VariableDefinitionInterval.RightBound; }
			set
			{
				// Keeps the current left bound and replaces only the right bound, which must be at
				// least 1.0.
				_ivCalculator.VariableDefinitionInterval = new QUAREVIA.Framework.Math.NumericalMethodsContract.Interval(_ivCalculator.VariableDefinitionInterval.LeftBound, ArgumentVerifier.IsGreaterOrEqual(value, 1.0, "ImpliedVolatilityUpperBound"));
			}
		}

				public void Accept(HullWhitePricingInput inData)
		{
			ArgumentVerifier.IsNotNull(inData, "inData");

			_optionType = inData.OptionType;
			_strike = inData.Strike;
			_bondPrincipal = inData.BondPrincipal;
			_pOfT = inData.BondPriceDTE;
			_pOfTau = inData.BondPrice;
			_timeToExpiration = inData.TimeToExpiration;
			_volatility = inData.Volatility;
			_timeToMaturity = inData.TimeToMaturity;
			_speedOfMeanReversion = inData.SpeedOfMeanReversion;

			// Continuously compounded rate implied by the bond price to expiration: a price of
			// 0.95 over 1 year gives -ln(0.95)/1 ≈ 0.0513.
			_interestRate = -System.Math.Log(_pOfT) / _timeToExpiration;

			//P functions
			_sigmaPWithoutVolatility = (1 - System.Math.Exp(-_speedOfMeanReversion * (_timeToMaturity - _timeToExpiration))) * System.Math.Sqrt((1 - System.Math.Exp(-2 * _speedOfMeanReversion * _timeToExpiration)) / (_speedOfMeanReversion + _speedOfMeanReversion)) / _speedOfMeanReversion;
			// With speed 0.1, expiration 1 and maturity 5, the factor above is (1 - e^-0.4) *
			// sqrt((1 - e^-0.2)/0.2) / 0.1 ≈ 0.3297 * 0.952 / 0.1 ≈ 3.14, so a volatility of 0.01
			// gives sigmaP ≈ 0.0314.
			_sigmaP = _volatility * _sigmaPWithoutVolatility;
			// This log term does not depend on volatility, so the volatility overloads reuse it
			// with their own trial sigmaP, and Theta reuses it as it stands.
			_ln = System.Math.Log((_bondPrincipal * _pOfTau) / (_pOfT * _strike));
			_h = _ln / _sigmaP + 0.5 * _sigmaP;
			_hMinusSigmaP = _h - _sigmaP;
			_timeDiff = (_timeToMaturity - _timeToExpiration) / _sigmaP;

			// Cached with the distribution set at this moment; Theta and Rho read these values
			// later.
			_normDistrOfH = NormalDistribution.CalculateValue(_h);
			_normDistrOfHMinusSigmaP = NormalDistribution.CalculateValue(_hMinusSigmaP);
			_cumNormDistrOfH = _cumulativeNormalDistribution.Calculate(_h);
			_cumNormDistrOfHMinusSigmaP = _cumulativeNormalDistribution.Calculate(_hMinusSigmaP);

			_hasBeenInitialized = true;
		}

				public double CalculateTheoV()
		{
			ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");

			// Passes on to the overload that takes any volatility, here with the volatility from
			// the input.
			return ArgumentVerifier.IsValidOutput(CalculateTheoV(_volatility),"Theoretical price");
		}

				public double CalculateDelta()
		{
			ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");

			return ArgumentVerifier.IsValidOutput(InterestRateModelsHelper.CalculateDelta(_cumulativeNormalDistribution, _optionType, _bondPrincipal, _strike, _pOfTau, _pOfT, _sigmaP, _h), "Delta greek");
		}

				public double CalculateGamma()
		{
			ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");

			return ArgumentVerifier.IsValidOutput(InterestRateModelsHelper.CalculateGamma(_bondPrincipal, _strike, _pOfTau, _pOfT, _sigmaP, _h), "Gamma greek");
		}

				public double CalculateVega()
		{
			ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");

			return ArgumentVerifier.IsValidOutput(CalculateVega(_volatility), "Vega greek");
		}

				public double CalculateTheta()
		{
			ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");

			// m is the log term over sigmaP squared; the local h below is unrelated to the cached
			// _h and is built from a = e^(-speed*(maturity-expiration)) and b =
			// e^(-2*speed*expiration), the exponentials that also make up sigmaP.
			double m = _ln / (_sigmaP * _sigmaP);

			double a = System.Math.Exp(-_speedOfMeanReversion * (_timeToMaturity - _timeToExpiration));
			double b = System.Math.Exp(-2 * _speedOfMeanReversion * _timeToExpiration);

			double h = _volatility * (-a * System.Math.Sqrt((1 - b) / (2 * _speedOfMeanReversion)) + (b * (1 - a) / System.Math.Sqrt(2 * _speedOfMeanReversion * (1 - b))));

			double j = -m * h + _interestRate / _sigmaP;
			double k = 0.5 * h;

			double result;

			// Call and put share the bond term and the density part of the strike term; they
			// differ only in the rate part: +r*N(h - sigmaP) for a call, -r*(1 - N(h - sigmaP))
			// for a put.
			if (_optionType == OptionType.Call)
			{
				result = _bondPrincipal * _pOfTau * _normDistrOfH * (j + k) + _strike * _pOfT * (_interestRate * _cumNormDistrOfHMinusSigmaP - _normDistrOfHMinusSigmaP * (j - k));
			}
			else
			{
				result = -_strike * _pOfT * (_interestRate * (1 - _cumNormDistrOfHMinusSigmaP) + _normDistrOfHMinusSigmaP * (j - k)) + _bondPrincipal * _pOfTau * _normDistrOfH * (j + k);
			}

			return ArgumentVerifier.IsValidOutput(result, "Theta greek");
		}

				public double CalculateRho()
		{
			ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");

			double result;

			// For both the bond and strike terms, the put swaps the call's time-weighted N(x) for
			// the opposite-signed time-weighted 1 - N(x); the density terms scaled by _timeDiff
			// are the same in both branches.
			if (_optionType == OptionType.Call)
			{
				result = _bondPrincipal * _pOfTau * (_normDistrOfH * _timeDiff - _timeToMaturity * _cumNormDistrOfH) + _strike * _pOfT * (_timeToExpiration * _cumNormDistrOfHMinusSigmaP - _normDistrOfHMinusSigmaP * _timeDiff);
			}
			else
			{
				result = _bondPrincipal * _pOfTau * (_timeToMaturity * (1 - _cumNormDistrOfH) + _normDistrOfH * _timeDiff) - _strike * _pOfT * (_timeToExpiration * (1 - _cumNormDistrOfHMinusSigmaP) + _normDistrOfHMinusSigmaP * _timeDiff);
			}			

			return ArgumentVerifier.IsValidOutput(result, "Rho greek");
		}

				public double CalculateImpliedVolatility(double optionPrice)
		{
			ArgumentVerifier.ThrowNotAllowedOperation(_hasBeenInitialized, "Model was not initialized by any pricing data.");
			// Works from the log term and sigmaP factor cached by the last Accept, so the target
			// price must refer to that same input.
			return _ivCalculator.Calculate(_functionOfVolatility, optionPrice);
		}

		/// <summary>
		/// Computes its own sigmaP and h and writes no field, so it can be evaluated at any
		/// volatility without changing the model's state.
		/// </summary>
		internal double CalculateTheoV(double volatility)
		{
			double sigmaP = volatility * _sigmaPWithoutVolatility;
			double h = _ln / sigmaP + 0.5 * sigmaP;		
			return InterestRateModelsHelper.CalculateTheoV(_cumulativeNormalDistribution, _optionType, _bondPrincipal, _strike, _pOfTau, _pOfT, sigmaP, h);
		}

		internal double CalculateVega(double volatility)
		{
			double sigmaP = volatility * _sigmaPWithoutVolatility;
			double h = _ln / sigmaP + 0.5 * sigmaP;
			double normDistrOfH = NormalDistribution.CalculateValue(h);				
			double normDistrOfHMinusSigmaP = NormalDistribution.CalculateValue(h - sigmaP);

			// Divides by volatility because sigmaP is proportional to it; like the TheoV overload,
			// it uses this call's own h and sigmaP and not the cached ones.
			return (_bondPrincipal * _pOfTau * normDistrOfH * (sigmaP - h) + _strike * _pOfT * normDistrOfHMinusSigmaP * h) / volatility;
		}	
	}
}
