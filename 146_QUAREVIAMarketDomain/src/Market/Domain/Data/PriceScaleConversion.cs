using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Domain.Data
{
    /// <summary>
    /// Conversions of prices to a price scale.
    /// </summary>
    public static class PriceScaleConversion
    {
        /// <summary>
        /// Rounds <paramref name="price"/> to a multiple of <paramref name="tickSize"/> by
        /// <paramref name="rule"/>. The arithmetic is decimal, so e.g. 1.23 with tick 0.05 gives
        /// exactly 1.25. A tick size that is not positive leaves the price as it is.
        /// </summary>
        public static double RoundPrice(double price, double tickSize, PriceRoundingRule rule)
        {
            QUAREVIAUtils.VerifyArgument(rule == PriceRoundingRule.Nearest, "Not supported rounding rule: {0}.", rule);
            if (tickSize <= 0 || double.IsNaN(price) || double.IsInfinity(price))
            {
                return price;
            }

            decimal tick = (decimal)tickSize;
            decimal ticks = Math.Round((decimal)price / tick, MidpointRounding.AwayFromZero);
            return (double)(ticks * tick);
        }
    }
}
