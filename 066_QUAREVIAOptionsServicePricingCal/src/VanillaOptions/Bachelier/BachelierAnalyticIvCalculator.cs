/*
 * Inverts a Bachelier (normal-model) option price into implied normal volatility in closed form,
 * with no iteration. Calculate removes discounting from the price and measures the option's time
 * value against the gap between underlying and strike. That ratio picks the branch: a direct
 * at-the-money formula, one of three rational approximations (B, C, D) in a rescaled log variable
 * when the ratio is small, or approximation A otherwise. The instance holds only coefficient
 * tables that no method writes, so calls share no changing state.
 */
using System;

namespace QUAREVIA.Options.Service.PricingCalculators.VanillaOptions.Bachelier
{
   internal sealed class BachelierAnalyticIvCalculator
   {
      /// <summary>
      /// These constants shift and scale -log(premium) into beta. Beta then chooses approximation
      /// B, C or D using the thresholds 0.0091 and 0.088.
      /// </summary>
      double _betaStart = 1.8971199848858813;
      double _betaEnd = 708.3964185322641;
      /// <summary>
      /// When the underlying-strike difference is below this tolerance, it is treated as zero and
      /// the at-the-money formula is used.
      /// </summary>
      double _eps = 2.220446049250313e-16;
      
      //interpolation coefficients
      double[] _aLFK4 = new double[] { 6.15537142506315715e-02, 2.72371165872840292e+00, 1.08380689149178923e+01, 3.01082790712661222e+02, 1.08286456420599865e+03, 7.90707966760372071e+02, 1.09330638190985007e+02, 1.51572668682518678e-01, 1.43606275651932601e+00, 1.18667485966319310e+02, 4.41191422133873776e+02, 3.13477112714715629e+02, 4.09018764595470269e+01 };
      /// <summary>
      /// Each B, C and D table holds 17 coefficients: entries 0 to 9 form the numerator polynomial
      /// in beta, and entries 10 to 16 the denominator, whose constant term is fixed at 1. The A
      /// table above holds 13: eight for the numerator and five for the denominator.
      /// </summary>
      double[] _bLFK4 = new double[] { 6.40916855197435720e-01, 7.88576935691580713e+02, 4.45231821787398872e+05, 1.49904950431636707e+08, 3.26965721668327698e+10, 4.67963319038985242e+12, 4.20159669603232910e+14, 2.05300922214378125e+16, 3.43450797762737213e+17, 2.01293119770701367e+16, 6.44389523952073540e+02, 2.11503446139538452e+05, 4.20173014210182495e+07, 5.31146878225814514e+09, 4.11727826816071472e+11, 1.70135049687370312e+13, 2.47411313213747266e+14 };
      double[] _cLFK4 = new double[] { 6.42110662959535775e-01, 6.54562060000164544e+02, 2.91531445589353296e+05, 6.90095353857149339e+07, 9.24887621512062683e+09, 4.79057753706175049e+11, 9.20934168028847168e+12, 6.15024423789817627e+13, 1.07544991866857520e+14, 6.31464307579450073e+10, 4.37992413616414824e+02, 9.07358914617112160e+04, 9.21740522488968352e+06, 4.00973228196183380e+08, 7.02039099435645172e+09, 4.46546615879360559e+10, 7.62485087098563232e+10 };
      double[] _dLFK4 = new double[] { 9.36024443848096048e-01, 3.28539932637130077e+02, 1.77612364359553495e+05, 8.19257103826758803e+06, 1.10475347061710215e+08, 5.45792367068128204e+08, 1.03325493328713379e+09, 6.95066365540356445e+08, 1.23629089103604340e+08, 7.56365375587733614e+02, 1.73975597768553129e+02, 6.59171234898389001e+03, 8.27965694145539239e+04, 3.96398969856610250e+05, 7.39196739698211439e+05, 4.93626035952601024e+05, 8.75103123162385631e+04 };

      /// <summary>
      /// ivAnalytic : implements Cao's manipulation of Lord-Fahri-Kahl rational approximation function
      /// Ref: "Implied Normal Volatility", R Lord, J Oosterlee and H Winkelmann, December 2007.
      /// Method : 
      ///	   a) In-the-Money cases : Correct for premium by subtracting intrinsic value from option price. 
      ///	   b) Invert function from Put-Call Parity and use any approx model to invert for implied volatility. 
      ///		 See "Black-Scholes Prices as Combinations of Normal Distribution Functions."
      ///	    
      /// </summary>
      /// <returns>
      /// Implied Volatility
      ///  Reference E. Brenner and D. Subrahmansyan, “A Simple Formula to Compute the Implied Standard Deviation,” Financial Analysts Journal, vol. 5, pp. 80-83, (1988)
      /// </returns>
      public double Calculate( Domain.Data.OptionType optionType, double underlyingPrice, double strike, double timeToExpiration, double optionPrice, double eToRT, double sqrtT )
      {
         // Divides out the discount factor supplied by the caller, so every later formula works on
         // the undiscounted price.
         optionPrice /= eToRT;
         double forwardDifference = optionType == Domain.Data.OptionType.Call ?
            underlyingPrice - strike : strike - underlyingPrice;
         // At the money the price equals volatility times the square root of time divided by the
         // square root of 2π, which can be inverted directly.
         if( Math.Abs( forwardDifference ) < _eps )
         {
            return ArgumentVerifier.IsValidOutput( optionPrice * Math.Sqrt((2 * Math.PI) / (timeToExpiration)), "Implied Volatility" );
         }
         // Time value relative to the absolute difference. An in-the-money option has its
         // intrinsic part removed first; for an out-of-the-money option the whole price is time
         // value. Example: call, underlying 100, strike 90, undiscounted price 10.5 gives (10.5 -
         // 10) / 10 = 0.05.
         double premium = forwardDifference > 0 ? (( optionPrice - forwardDifference ) / forwardDifference) :
            -optionPrice / forwardDifference;
         if( premium < 0.15 )
         {
            // In the example, log(0.05) is about -2.996, so beta is about 1.099 / 706.5 ≈ 0.00156.
            // That is below 0.0091, so approximation B is selected.
            double beta = -(Math.Log( premium ) + _betaStart) / (_betaEnd - _betaStart);   //scaled beta
            double numerator, denominator;
            if( beta < 0.0091 )
            {
               //in the arbitrage zone, use approximation B
               numerator = (_bLFK4[0] + (beta) * (_bLFK4[1] + (beta) * (_bLFK4[2] + (beta) * (_bLFK4[3] + (beta) * (_bLFK4[4] + (beta) * (_bLFK4[5] + (beta) * (_bLFK4[6] + (beta) * (_bLFK4[7] + (beta) * (_bLFK4[8] + (beta) * (_bLFK4[9]))))))))));
               denominator = (1 + (beta) * (_bLFK4[10] + (beta) * (_bLFK4[11] + (beta) * (_bLFK4[12] + (beta) * (_bLFK4[13] + (beta) * (_bLFK4[14] + (beta) * (_bLFK4[15] + (beta) * (_bLFK4[16]))))))));
            }
            else if( beta < 0.088 )
            {
               //use approximation C
               numerator = (_cLFK4[0] + (beta) * (_cLFK4[1] + (beta) * (_cLFK4[2] + (beta) * (_cLFK4[3] + (beta) * (_cLFK4[4] + (beta) * (_cLFK4[5] + (beta) * (_cLFK4[6] + (beta) * (_cLFK4[7] + (beta) * (_cLFK4[8] + (beta) * (_cLFK4[9]))))))))));
               denominator = (1 + (beta) * (_cLFK4[10] + (beta) * (_cLFK4[11] + (beta) * (_cLFK4[12] + (beta) * (_cLFK4[13] + (beta) * (_cLFK4[14] + (beta) * (_cLFK4[15] + (beta) * (_cLFK4[16]))))))));
            }
            else
            {
               //use approximation D
               numerator = (_dLFK4[0] + (beta) * (_dLFK4[1] + (beta) * (_dLFK4[2] + (beta) * (_dLFK4[3] + (beta) * (_dLFK4[4] + (beta) * (_dLFK4[5] + (beta) * (_dLFK4[6] + (beta) * (_dLFK4[7] + (beta) * (_dLFK4[8] + (beta) * (_dLFK4[9]))))))))));
               denominator = (1 + (beta) * (_dLFK4[10] + (beta) * (_dLFK4[11] + (beta) * (_dLFK4[12] + (beta) * (_dLFK4[13] + (beta) * (_dLFK4[14] + (beta) * (_dLFK4[15] + (beta) * (_dLFK4[16]))))))));
            }
            // Solving sigma = |difference| / sqrt(R·T) means the rational value R stands for the
            // difference squared over the variance sigma²·T.
            return ArgumentVerifier.IsValidOutput( Math.Abs( forwardDifference ) / Math.Sqrt( (numerator / denominator) * (timeToExpiration) ), "Implied Volatility" );
         }
         // For an out-of-the-money option, subtracting the negative difference adds the opposite
         // option's intrinsic value. By put-call parity this turns the price into that of the
         // in-the-money counterpart. Example: call, underlying 90, strike 100, price 2 becomes 12.
         if( forwardDifference < 0 )
            optionPrice -= forwardDifference;

         // For finite inputs this ratio is at most about 1/1.15 ≈ 0.87, because the earlier test
         // required time value of at least 0.15 times the difference. Example above: 10 / 12 ≈
         // 0.833.
         premium = Math.Abs( forwardDifference )/optionPrice;
         double x;
         // Below 0.01 a truncated series replaces -premium / log(1 - premium), whose direct
         // evaluation loses precision for small premium. The series begins 1 - p/2 - p²/12.
         if( premium < 0.01 )
         {
            x = 1.0 - (premium * (0.5 + (premium * (0.08333333333333333 + (premium * (0.041666666666666664 + (premium * (0.02638888888888889 + (premium * (0.01875 + (premium * (0.014269179894179895 + premium * 0.01136739417989418))))))))))));
         }
         else
         {
            // Example: for a premium of 0.833, x = -0.833 / log(0.167) ≈ 0.465.
            x = (-premium / Math.Log( 1.0 - premium ));
         }
         double numeratorGood = (_aLFK4[0] + (x) * (_aLFK4[1] + (x) * (_aLFK4[2] + (x) * (_aLFK4[3] + (x) * (_aLFK4[4] + (x) * (_aLFK4[5] + (x) * (_aLFK4[6] + (x) * (_aLFK4[7]))))))));
         double denominatorGood = (1 + (x) * (_aLFK4[8] + (x) * (_aLFK4[9] + (x) * (_aLFK4[10] + (x) * (_aLFK4[11] + (x) * (_aLFK4[12])))))); 
         // Unlike the other branches, this one uses the sqrtT argument instead of
         // timeToExpiration, so the two arguments must agree.
         return ArgumentVerifier.IsValidOutput( optionPrice * numeratorGood / denominatorGood / sqrtT, "Implied Volatility" );
      }	
   }
}
