/*
 * Returns the cost-of-carry rate for the underlying kind: for a stock, the interest rate minus the
 * dividend yield (0.05 and 0.02 give 0.03); for futures, zero; for a currency, the domestic rate
 * minus the foreign rate. Any other UnderlyingType value throws ArgumentException.
 */
using System;

namespace QUAREVIA.Options.Service.PricingCalculators
{
    internal static class CostOfCarryRate
    {
        #region Methods
        public static double Calculate(UnderlyingType underlyingType, double interestRate, double dividendYield, double foreignInterestRate)
        {
            switch (underlyingType)
            {
                case UnderlyingType.Stock:
                    return interestRate - dividendYield;
                case UnderlyingType.Futures:
                return 0;
                case UnderlyingType.Currency:
                    return interestRate - foreignInterestRate;
                default:
                    throw new ArgumentException($"The option pricing data with incorrect UnderlyingType ({ underlyingType }) came.");
            }
        }

        #endregion
    }
}
