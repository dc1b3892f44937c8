/*
 * Owns a single BachelierModel and lets the parameter accepter set its implied volatility solver,
 * which is the only configuration it takes.
 */
using QUAREVIA.Options.Service.PricingCalculators;
using QUAREVIA.Options.Service.PricingCalculators.VanillaOptions;
using QUAREVIA.Options.Service.PricingCalculators.VanillaOptions.Bachelier;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.VanillaOptions.Bachelier
{
    internal class BachelierConfigurator : IModelConfigurator<VanillaPricingInput>
    {
        private readonly BachelierModel _pricingModel;

        public BachelierConfigurator()
        {
            _pricingModel = new BachelierModel();
        }

        public Service.PricingCalculators.IPricingModel<VanillaPricingInput> PricingModel
        {
            get { return _pricingModel; }
        }

        public void ApplyConfiguration(ParameterSpecification parameterSpecification, double parameterValue)
        {
            // Only IVSolverType is allowed through; the identifier is passed along so it can
            // appear in the message of a failed check.
            QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.VerifyArgument(parameterSpecification.Identifier == ParameterIdentifier.IVSolverType, "Specified  configuration parameter ({0}) isn't supported.", parameterSpecification.Identifier);
            // The value is an index into ItemList, truncated by the int cast (2.0 and 2.7 both
            // pick item 2), and that item's text is looked up by name to get the solver.
            _pricingModel.ImpliedVolatilitySolverType = ImpliedVolatilitySolverType.FindByName(parameterSpecification.ItemList[(int)parameterValue]);
        }
    }
}
