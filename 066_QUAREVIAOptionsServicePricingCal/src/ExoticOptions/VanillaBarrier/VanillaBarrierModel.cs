using QUAREVIA.Framework.Math.NumericalMethods.Distribution;
using QUAREVIA.Options.Service.PricingCalculators.NumericalGreekSupport;

namespace QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.VanillaBarrier
{
    /// <summary>
    /// Single-barrier model with rebate. Its sensitivities come from repricing through the
    /// calculator.
    /// </summary>
    public sealed class VanillaBarrierModel : NumericalGreekModel<VanillaBarrierPricingInput>
    {
        /// <summary>
        /// The calculator uses the PRECISION07 cumulative normal distribution.
        /// </summary>
        public VanillaBarrierModel() : base(new VanillaBarrierTheoVCalculator(CumulativeNormalDistribution.PRECISION07))
        {
        }
    }
}
