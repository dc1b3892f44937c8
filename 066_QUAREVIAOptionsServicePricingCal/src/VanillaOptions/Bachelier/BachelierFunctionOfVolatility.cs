/*
 * Gives the Bachelier option price as a function of normal volatility, plus its derivative, for a
 * one-dimensional solver. Accept must run first. It caches the discount factor, the square root of
 * time and the underlying-strike difference divided by it, which CalculateValue and
 * CalculateDerivative both use.
 */
using System;
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.Service.PricingCalculators.VanillaOptions.Bachelier
{
   internal sealed class BachelierFunctionOfVolatility : IDifferentiableFunction1D
   {
      public BachelierFunctionOfVolatility(CumulativeNormalDistribution cnd)
      {
         _cnd = cnd;
      }

      public void Accept( OptionType optionType, double interestRate, double underlyingPrice, double strike, double timeToExpiration )
      {
         _optionType = optionType;
         _underlyingPrice = underlyingPrice;
         _strike = strike;
         _sqrtT = Math.Sqrt( timeToExpiration );
         // Dividing this by sigma later gives d = (S - K) / (sigma·√T). Sigma must be nonzero.
         _sigmaD = ( underlyingPrice - strike ) / _sqrtT;
         _eToRT = Math.Exp( -interestRate * timeToExpiration );
      }

      public double CalculateValue( double sigma )
      {
         double d1 = _sigmaD / sigma;
         double vSqrtT = sigma * _sqrtT;
         double nCDAtD1 = NormalDistribution.CalculateValue(d1);
         if ( _optionType == OptionType.Call )
         {
            return _eToRT * ( _cnd.Calculate( d1 ) * ( _underlyingPrice - _strike ) + nCDAtD1 * vSqrtT );
         }
         // The put form uses N(-d) with strike minus underlying. The density term is the same for
         // both option types.
         return _eToRT * ( _cnd.Calculate( -d1 ) * ( _strike - _underlyingPrice ) + nCDAtD1 * vSqrtT );
      }

      public double CalculateDerivative( double sigma )
      {
         double d1 = _sigmaD / sigma;
         // Vega is the same for calls and puts: discount factor times √T times the density at d.
         return _eToRT * _sqrtT * NormalDistribution.CalculateValue(d1);
      }

      OptionType _optionType;
      double _strike;
      double _underlyingPrice;
      CumulativeNormalDistribution _cnd;
      double _sqrtT;
      double _sigmaD;
      double _eToRT;
   }
}
