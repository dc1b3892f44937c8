/*
 * Gives the numerical-Greek base model a FixedLookbackTheoVCalculator that uses the PRECISION07
 * cumulative normal distribution, for FixedLookbackPricingInput values.
 */
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using QUAREVIA.Options.Service.PricingCalculators.NumericalGreekSupport;

namespace QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.FixedLookback
{
    public sealed class FixedLookbackModel : NumericalGreekModel<FixedLookbackPricingInput>
    {
        public FixedLookbackModel() : base(new FixedLookbackTheoVCalculator(CumulativeNormalDistribution.PRECISION07))
        {
        }
    }
}
