/*
 * Owns one WhaleyModel for the Whaley wrapper and accepts only the implied volatility solver
 * parameter, chosen by name from the specification's item list.
 */
using QUAREVIA.Options.Service.PricingCalculators;
using QUAREVIA.Options.Service.PricingCalculators.VanillaOptions;
using QUAREVIA.Options.Service.PricingCalculators.VanillaOptions.Whaley;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.VanillaOptions.Whaley
{
    internal sealed class WhaleyConfigurator : IModelConfigurator<VanillaPricingInput>
    {
        private readonly WhaleyModel _pricingModel;

        public WhaleyConfigurator()
        {
            _pricingModel = new WhaleyModel();
        }

        public Service.PricingCalculators.IPricingModel<VanillaPricingInput> PricingModel
        {
            get { return _pricingModel; }
        }

        public void ApplyConfiguration(ParameterSpecification parameterSpecification, double parameterValue)
        {
            // An identifier other than IVSolverType fails this check before any lookup is made.
            QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.VerifyArgument(parameterSpecification.Identifier == ParameterIdentifier.IVSolverType, "Specified  configuration parameter ({0}) isn't supported.", parameterSpecification.Identifier);
            // Truncating the value to int picks the list item, so 1.0 picks the second entry.
            _pricingModel.ImpliedVolatilitySolverType = ImpliedVolatilitySolverType.FindByName(parameterSpecification.ItemList[(int)parameterValue]);
        }
    }
}
