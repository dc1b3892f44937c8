using QUAREVIA.Options.Service.PricingCalculators.NumericalGreekSupport;
using QUAREVIA.Framework.Math.NumericalMethods.Distribution;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.Lookback
{
    /// <summary>
    /// Represents Lookback Options prising model. 
    /// </summary>
    internal sealed class LookbackModel : NumericalGreekModel<LookbackPricingInput>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LookbackModel"/> class.
        /// </summary>
        public LookbackModel()
            : base(new LookbackTheoVCalculator(CumulativeNormalDistribution.PRECISION07))
        {}
    }
}
