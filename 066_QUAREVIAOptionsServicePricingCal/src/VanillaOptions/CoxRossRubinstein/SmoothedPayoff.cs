/*
 * Terminal payoff for the binomial tree, with the kink at the strike replaced by a parabola.
 * BuildPayoffCurve must run before CalculateValue. It sets strike, type and zone half-width w and,
 * when w is above zero, the parabola coefficients.
 */
using System;
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Options.Service.PricingCalculators.VanillaOptions.CoxRossRubinstein
{
	/// <remarks>
	/// In order to see the smoothing algorithm detailed description read:
	/// Advanced Option Pricing Models - chapter 3 - Finite Difference Models - paragraph 3.6.2 - Pricing of European Options + Introduction of AMS nodes 
	/// </remarks>
	sealed class SmoothedPayoff : IFunction1D
   {
      public void BuildPayoffCurve( double smoothingZoneWidth, double strike, Domain.Data.OptionType optionType )
      {
      	// buildPayoffDiagram
         _strike = strike;
         _smoothingZoneWidth = smoothingZoneWidth;
         _optionTypeAdjustment = optionType == Domain.Data.OptionType.Call ? 1.0 : -1.0;
         // With zero width the coefficients keep their old values, and the parabola branch is
         // never taken, since no absolute value is below zero.
         if ( _smoothingZoneWidth > 0.0 )
         {
            // The coefficients give q(S) = (S - m)² / (4w), where m is the zero-payoff edge of the
            // zone. q matches the plain payoff in both value and slope at each edge. Example:
            // call, strike 100, w = 2 gives q(100) = 4 / 8 = 0.5 instead of 0.
            _a = 1.0 / ( _smoothingZoneWidth + _smoothingZoneWidth + _smoothingZoneWidth + _smoothingZoneWidth );
            double maxPayOffPoint = _strike - _optionTypeAdjustment * _smoothingZoneWidth;
            _b = -maxPayOffPoint / _smoothingZoneWidth * 0.5;
            _c = maxPayOffPoint * maxPayOffPoint * _a;
         }
      }

      public double CalculateValue( double assetPrice )
      {
      	// calcPayoffValue
         double smoothedOptionPrice = _optionTypeAdjustment * assetPrice - _optionTypeAdjustment * _strike;
         if ( Math.Abs( smoothedOptionPrice ) < _smoothingZoneWidth )
         {
            smoothedOptionPrice = ( _a * assetPrice + _b ) * assetPrice + _c;
         }
         else
         {
            smoothedOptionPrice = Math.Max( 0.0, smoothedOptionPrice );
         }
         return smoothedOptionPrice;
      }

      double _smoothingZoneWidth;
      double _strike;
      double _optionTypeAdjustment;
      double _a, _b, _c;
   }
}
