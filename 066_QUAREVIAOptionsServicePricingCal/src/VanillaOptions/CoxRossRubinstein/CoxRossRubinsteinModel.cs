/*
 * Prices vanilla European or American options on a Cox-Ross-Rubinstein binomial tree. Accept
 * stores the input and derives the time step, up and down factors, risk-neutral up probability and
 * per-step discount. It then runs calculateTheo once and immediately reads delta, gamma and theta
 * from the first tree levels, because any later calculateTheo overwrites the shared node array.
 * Vega and rho reprice the whole tree with volatility or interest rate bumped by 0.01 and take
 * forward differences. Implied volatility runs a solver over the nested FunctionOfVolatility,
 * which reprices the tree at each trial volatility using this model's strike, type, exercise style
 * and smoothing.
 */
using System;
using QUAREVIA.Options.Domain.Data;
using QUAREVIA.Framework.Math.NumericalMethods.Differentiation;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Framework.Math.NumericalMethods;

namespace QUAREVIA.Options.Service.PricingCalculators.VanillaOptions.CoxRossRubinstein
{
	public class CoxRossRubinsteinModel : IPricingModel<VanillaPricingInput>
	{
		public const int DEFAULT_NUMBER_OF_TIME_STEPS = 50;
		/// <summary>
		/// Bounds the implied volatility search. ImpliedVolatilityUpperBound can replace the upper
		/// bound; the lower bound stays.
		/// </summary>
		static readonly Interval _defaultVolatilityInterval = new Interval( 0.00001, 100 );
		/// <summary>
		/// Bump sizes for the rho and vega forward differences. The vega bump is also the step of
		/// the central derivative used by the implied volatility solver.
		/// </summary>
		readonly double _rhoH = 0.01;
		readonly double _vegaH = 0.01;

		public CoxRossRubinsteinModel()
		{
			// A smoothing factor of zero gives zero zone width, so the terminal payoff is the
			// plain max(±(S - K), 0).
			_smoothingFactor = 0;
			_smoothedPayoff = new SmoothedPayoff();
			// Allocates the node array, which every pricing call writes into.
			setNumberOfSteps( DEFAULT_NUMBER_OF_TIME_STEPS );
			_ivCalculator = ImpliedCalculatorFactory.CreateImpliedVolatilityCalculator( ImpliedVolatilitySolverType.BRENT,
				_defaultVolatilityInterval );
			_functionOfVolatility = new FunctionOfVolatility( this );
			_hasBeenInitialized = false;

		}

		public void Accept( VanillaPricingInput inData )
		{
			ArgumentVerifier.IsNotNull( inData, "inData" );
			_exerciseType = inData.ExerciseType;
			_optionType = inData.OptionType;
			_strike = inData.Strike;
			_underlyingType = inData.UnderlyingType;
			_underlyingPrice = inData.UnderlyingPrice;
			_volatility = inData.Volatility;
			_interestRate = inData.InterestRate;
			_dividendYield = inData.DividendYield;
			_foreignInterestRate = inData.ForeignInterestRate;

			// The ±1 adjustment lets one exercise formula serve both calls and puts.
			if( _optionType == OptionType.Call )
         {
         	_optionTypeAdjustment = 1.0;
         }
			else
			{
				_optionTypeAdjustment = -1.0;
			}

         // The step size and every factor below depend on NumberOfTimeSteps as it is now. Changing
         // it later affects the cached results only at the next Accept.
         _timeStepSize = inData.TimeToExpiration / _numberOfTimeSteps;
         double costOfCarryRate = CostOfCarryRate.Calculate( _underlyingType, _interestRate, _dividendYield, _foreignInterestRate );
         _growthFactor = Math.Exp( costOfCarryRate * _timeStepSize );
         _sqrtTimeStepSize = Math.Sqrt( _timeStepSize );
         _upMovement = Math.Exp( _volatility * _sqrtTimeStepSize );
         _downMovement = 1.0 / _upMovement;
         // Risk-neutral probability p = (g - d) / (u - d). Example: volatility 0.2, time 1, 50
         // steps, carry 0.05 gives step 0.02, u ≈ 1.02869, d ≈ 0.97211, g ≈ 1.0010 and p ≈ 0.511.
         // p stays within [0, 1] only while d ≤ g ≤ u.
         double upMovementProbability = ( _growthFactor - _downMovement ) / ( _upMovement - _downMovement );
         _discountFactor = Math.Exp( -_interestRate * _timeStepSize );

         // Order matters here: delta, gamma and theta read nodes that this call has just written.
         _theo = calculateTheo( _underlyingPrice, _upMovement, _downMovement, upMovementProbability, _discountFactor );
         _delta = calculateDelta();
         _gamma = calculateGamma();
         _theta = calculateTheta();

         // Gives the implied-volatility function the same price, step root, growth and discount,
         // so only volatility varies during the solve.
         _functionOfVolatility.Accept( _underlyingPrice, _sqrtTimeStepSize, _growthFactor, _discountFactor );
         _hasBeenInitialized = true;
      }

      public double CalculateTheoV()
      {
         ArgumentVerifier.ThrowNotAllowedOperation( _hasBeenInitialized, "Model was not initialized by any pricing data." );
         return ArgumentVerifier.IsValidOutput( _theo, "Theoretical price" );
      }

      public double CalculateDelta()
      {
         ArgumentVerifier.ThrowNotAllowedOperation( _hasBeenInitialized, "Model was not initialized by any pricing data." );
			return ArgumentVerifier.IsValidOutput( _delta, "Delta greek" );
      }

      public double CalculateGamma()
      {
         ArgumentVerifier.ThrowNotAllowedOperation( _hasBeenInitialized, "Model was not initialized by any pricing data." );
			return ArgumentVerifier.IsValidOutput( _gamma, "Gamma greek" );
      }

      public double CalculateVega()
      {
         ArgumentVerifier.ThrowNotAllowedOperation( _hasBeenInitialized, "Model was not initialized by any pricing data." );
         // Reprices with volatility raised by the vega bump while keeping growth and discount.
         // This overwrites the node array but not the cached greeks.
         double upMovement = Math.Exp( ( _volatility + _vegaH ) * _sqrtTimeStepSize );
         double downMovement = 1.0 / upMovement;
         double upMovementProbability = ( _growthFactor - downMovement ) / ( upMovement - downMovement );
			return ArgumentVerifier.IsValidOutput( ( calculateTheo( _underlyingPrice, upMovement, downMovement, upMovementProbability, 
            _discountFactor ) - _theo ) / _vegaH, "Vega greek" );
      }

      public double CalculateTheta()
      {
         ArgumentVerifier.ThrowNotAllowedOperation( _hasBeenInitialized, "Model was not initialized by any pricing data." );
			return ArgumentVerifier.IsValidOutput( _theta, "Theta greek" );
      }

      public double CalculateRho()
      {
         ArgumentVerifier.ThrowNotAllowedOperation( _hasBeenInitialized, "Model was not initialized by any pricing data." );
         // Raises the rate by 0.01 and recomputes discount and carry from it, keeping the up and
         // down factors fixed.
         double interestRate = _interestRate + _rhoH;
         double discountFactor = Math.Exp( -interestRate * _timeStepSize );
         double costOfCarryRate = CostOfCarryRate.Calculate( _underlyingType, interestRate, _dividendYield, _foreignInterestRate );
         double growthFactor = Math.Exp( costOfCarryRate * _timeStepSize );
         double upMovementProbability = ( growthFactor - _downMovement ) / ( _upMovement - _downMovement );
			return ArgumentVerifier.IsValidOutput( ( calculateTheo( _underlyingPrice, _upMovement, _downMovement, upMovementProbability, 
            discountFactor ) - _theo ) / _rhoH, "Rho greek" );
      }

		public double CalculateImpliedVolatility( double optionPrice )
		{
			ArgumentVerifier.ThrowNotAllowedOperation( _hasBeenInitialized, "Model was not initialized by any pricing data." );
			return _ivCalculator.Calculate( _functionOfVolatility, optionPrice );
		}

		public int NumberOfTimeSteps
		{
			get
			{
				return _numberOfTimeSteps;
			}
			set
			{
				setNumberOfSteps(value);
			}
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
				_ivCalculator.VariableDefinitionInterval = 
						new Interval(_ivCalculator.VariableDefinitionInterval.LeftBound, 
							ArgumentVerifier.IsGreaterOrEqual( value, 1.0, "ImpliedVolatilityUpperBound" ) );
			}
		}

		public int SmoothingFactor
		{
			get
			{
				return _smoothingFactor;
			}
			set
			{
				// The smoothing factor must lie between 0 and 10. It scales the width of the
				// smoothed zone around the strike at maturity.
				_smoothingFactor = ArgumentVerifier.IsInClosedRange( value, 0, 10, "SmoothingFactor" );
			}
		}

		void setNumberOfSteps( int numberOfSteps )
		{
			// Gamma and theta read nodes at depth 2, so the tree needs at least two steps. The
			// array holds (N + 1)(N + 2) / 2 nodes; for 50 steps that is 1326.
			_numberOfTimeSteps = ArgumentVerifier.IsGreater( numberOfSteps, 1, "numberOfSteps" );
			// maximum number of nodes in pricing tree
			_optionValues = new double[( _numberOfTimeSteps + 2 ) * ( _numberOfTimeSteps + 1 ) / 2];
		}

      /// <summary>Calculates theo. of support level, theo. of resistance level</summary>
      /// <param name="assetPrice">Asset price in pricing point (insert point)</param>
      /// <param name="upMovement">The value of up movement</param>
      /// <param name="downMovement">The value of down movement</param>
      /// <param name="upMovementProbability">The value in range 0 to 1 evaluating probability of up movement</param>
		/// <param name="discountFactor">The value of discount factor</param>
      /// <returns>The double which is theo. of support or resistance level, depends on option type</returns>
      /// <seealso cref="http://en.wikipedia.org/wiki/Cox-Ross-Rubinstein_model"/>
		double calculateTheo( double assetPrice, double upMovement, double downMovement, double upMovementProbability, double discountFactor )
      {
			// Level d starts at index d(d + 1) / 2 and holds d + 1 nodes, with state 0 the lowest
			// price. This value is the start of maturity level N. For N = 2 the layout is index 0,
			// then 1 to 2, then 3 to 5.
			int startLevel = ( _numberOfTimeSteps * ( _numberOfTimeSteps + 1 ) ) >> 1;

          // calculate the options values at maturity
          double tempPrice = Primitives.Pow( downMovement, _numberOfTimeSteps );
          // Lowest maturity price factor, d^N. Each step up in state multiplies by u², because one
          // down move becomes an up move.
          double nowPrice = tempPrice;
          double squaredPriceFactor = upMovement * upMovement;
          double supportPrice = _optionTypeAdjustment * assetPrice; 
          double supportStrike = _optionTypeAdjustment * _strike;
          // Half the smoothing factor times the price gap between the two nodes at step one.
          // Example: price 100, u - d ≈ 0.0566 and factor 2 give width ≈ 5.66.
          double smoothingZoneWidth = assetPrice * ( upMovement - downMovement ) * _smoothingFactor * 0.5;
          _smoothedPayoff.BuildPayoffCurve( smoothingZoneWidth, _strike, _optionType );

          for( int stateIndex = 0; stateIndex <= _numberOfTimeSteps; stateIndex++ )
          {
              _optionValues[startLevel + stateIndex] = _smoothedPayoff.CalculateValue( assetPrice * nowPrice );
              nowPrice *= squaredPriceFactor;
          }

          // backward recursion through the tree
          for( int depth = _numberOfTimeSteps - 1; depth >= 0; depth-- )
          {
              // tempPrice becomes d^N·u^(N - depth) = d^depth, the lowest price factor at this
              // level.
              tempPrice *= upMovement;
              nowPrice = tempPrice;
              startLevel = ( depth * ( depth + 1 ) ) >> 1;
              if( _exerciseType == ExerciseType.American )
              {
                  for( int stateIndex = 0; stateIndex <= depth; stateIndex++ )
                  {
                      int callOption = startLevel + stateIndex;
                      // callOption indexes the node being written. putOption is the child at the
                      // next level with the same state (its down move), and putOption + 1 is the
                      // up child.
                      int putOption = callOption + depth + 1;
                      double optionValue = ( upMovementProbability * _optionValues[putOption + 1] + ( 1.0 - upMovementProbability ) * _optionValues[putOption] ) * discountFactor;
                      // Immediate exercise value, adjusted by ±1 for option type. The node keeps
                      // whichever is larger: this value or the discounted continuation.
                      double price = supportPrice * nowPrice - supportStrike;
                      if( price > optionValue ) optionValue = price;
                      _optionValues[callOption] = optionValue;
                      nowPrice *= squaredPriceFactor;
                  }
              }
              else
              {
                  for( int stateIndex = 0; stateIndex <= depth; stateIndex++ )
                  {
                      int callOption = startLevel + stateIndex;
                      int putOption = callOption + depth + 1;
                      double optionValue = ( upMovementProbability * _optionValues[putOption + 1] + ( 1.0 - upMovementProbability ) * _optionValues[putOption] ) * discountFactor;
                      _optionValues[callOption] = optionValue;
                      nowPrice *= squaredPriceFactor;
                  }
              }
          }
          // Index 0 is the root, which holds today's value.
          return _optionValues[0];
      }

      double calculateDelta()
      {
			// Delta comes from the two depth-1 nodes, index 1 (price S·d) and index 2 (price S·u),
			// divided by their price gap.
			double delta = ( _optionValues[2] - _optionValues[1] ) / ( _underlyingPrice * ( _upMovement - _downMovement ) );
			return delta;
		}

      double calculateGamma()
      {
         double upPrice = _underlyingPrice * _upMovement * _upMovement;
         double midPrice = _underlyingPrice;
         double downPrice = _underlyingPrice * _downMovement * _downMovement;
         // Gamma comes from the depth-2 nodes at indices 3, 4 and 5, with prices S·d², S and S·u².
         // It is the change between the two one-sided slopes divided by half the outer price span.
         double gamma = 2.0 * ( ( _optionValues[5] - _optionValues[4] ) / ( upPrice - midPrice ) -
            ( _optionValues[4] - _optionValues[3] ) / ( midPrice - downPrice ) ) / ( upPrice - downPrice );
			return gamma;
      }

      double calculateTheta()
      {
         // Index 4 is the middle depth-2 node: same price S, two steps later. The difference over
         // 2Δt gives theta, which is positive when the option loses value as time passes.
         double theta = ( _theo - _optionValues[4] ) / ( _timeStepSize + _timeStepSize );
         return theta;
      }

		int _numberOfTimeSteps;
		int _smoothingFactor;
		readonly SmoothedPayoff _smoothedPayoff;
      double[] _optionValues;
      readonly ImpliedVariableCalculator _ivCalculator;
		double _underlyingPrice;
		double _timeStepSize;
		double _growthFactor;
		double _sqrtTimeStepSize;
		double _upMovement;
		double _downMovement;
		double _discountFactor;
		double _theo;
		double _delta;
		double _gamma;
		double _theta;
		double _optionTypeAdjustment;
		UnderlyingType _underlyingType;
		double _interestRate;
		double _dividendYield;
		double _foreignInterestRate;
		ExerciseType _exerciseType;
		double _strike;
		double _volatility;
		OptionType _optionType;
		readonly FunctionOfVolatility _functionOfVolatility;
		bool _hasBeenInitialized;

		/// <summary>
		/// Adapts the tree price to IDifferentiableFunction1D for the implied volatility solver.
		/// Accept must have received the model's factors first.
		/// </summary>
		sealed class FunctionOfVolatility : IDifferentiableFunction1D
		{
			public FunctionOfVolatility( CoxRossRubinsteinModel model )
			{
				_differentiator = new CentralDifferentiation();
				_functionOfVolatility = new FunctionMethod1D( CalculateValue );
				_model = model;
			}

			public void Accept( double assetPrice, double sqrtTimeStepSize, double growthFactor, double discountFactor )
			{
				_sqrtTimeStepSize = sqrtTimeStepSize;
				_growthFactor = growthFactor;
				_assetPrice = assetPrice;
				_discountFactor = discountFactor;
			}

			public double CalculateDerivative( double x )
			{
				// Central difference with a volatility step of 0.01. Each derivative costs extra
				// full repricings of the tree.
				return _differentiator.CalculateFirstDerivative( _functionOfVolatility, x, _model._vegaH );
			}

			public double CalculateValue( double x )
			{
				// Rebuilds up, down and probability for trial volatility x. Growth and discount
				// stay as set by the model's last Accept.
				double upMovement = Math.Exp( x * _sqrtTimeStepSize );
				double downMovement = 1 / upMovement;
				double upMovementProbability = ( _growthFactor - downMovement ) / ( upMovement - downMovement );
				return _model.calculateTheo( _assetPrice, upMovement, downMovement, upMovementProbability, _discountFactor );
			}

			readonly CentralDifferentiation _differentiator;
			readonly FunctionMethod1D _functionOfVolatility;
			double _sqrtTimeStepSize;
			double _growthFactor;
			double _assetPrice;
			readonly CoxRossRubinsteinModel _model;
			double _discountFactor;
		}
	}
}
