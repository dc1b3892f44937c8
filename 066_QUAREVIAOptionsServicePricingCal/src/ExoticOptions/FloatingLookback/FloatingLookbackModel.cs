/*
 * Gives the numerical-Greek base model a FloatingLookbackTheoVCalculator built on the PRECISION07
 * cumulative normal distribution, for FloatingLookbackPricingInput values.
 */
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using QUAREVIA.Options.Service.PricingCalculators.NumericalGreekSupport;

namespace QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.FloatingLookback
{
    public sealed class FloatingLookbackModel : NumericalGreekModel<FloatingLookbackPricingInput>
    {
        public FloatingLookbackModel() : base(new FloatingLookbackTheoVCalculator(CumulativeNormalDistribution.PRECISION07))
        {
            
        }
    }
}
