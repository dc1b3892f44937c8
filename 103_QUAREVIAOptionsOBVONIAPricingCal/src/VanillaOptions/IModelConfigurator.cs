/*
 * Pairs a pricing model over a given input type with a way to apply one value for a specified
 * parameter.
 */
using QUAREVIA.Options.Service.PricingCalculators;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.VanillaOptions
{
    internal interface IModelConfigurator<PricingInput>
    {
        IPricingModel<PricingInput> PricingModel { get; }

        void ApplyConfiguration(ParameterSpecification parameterSpecification, 
                                          double parameterValue);
    }
}
