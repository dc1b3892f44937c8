/*
 * Owns one BlackScholesModel and configures only its implied volatility solver. The Black,
 * Black-Scholes, Garman-Kohlhagen and Merton wrappers each create their own instance of this
 * configurator.
 */
using QUAREVIA.Options.Service.PricingCalculators;
using QUAREVIA.Options.Service.PricingCalculators.VanillaOptions;
using QUAREVIA.Options.Service.PricingCalculators.VanillaOptions.BlackScholes;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.VanillaOptions.BlackScholes
{
    internal class BlackScholesConfigurator : IModelConfigurator<VanillaPricingInput>
    {
        private readonly BlackScholesModel _pricingModel;

        public BlackScholesConfigurator()
        {
            _pricingModel = new BlackScholesModel();
        }

        public Service.PricingCalculators.IPricingModel<VanillaPricingInput> PricingModel
        {
            get { return _pricingModel; }
        }

        /// <summary>
        /// The value indexes ItemList after truncation to int, so 0.0 picks the first entry, and
        /// that entry's name selects the solver. Dividend and foreign rate values never reach this
        /// method, because VanillaParameterAccepter stores them on the pricing input itself.
        /// </summary>
        public void ApplyConfiguration(ParameterSpecification parameterSpecification, double parameterValue)
        {
            QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.VerifyArgument(parameterSpecification.Identifier == ParameterIdentifier.IVSolverType, "Specified  configuration parameter ({0}) isn't supported.", parameterSpecification.Identifier);
            _pricingModel.ImpliedVolatilitySolverType = ImpliedVolatilitySolverType.FindByName(parameterSpecification.ItemList[(int)parameterValue]);
        }
    }
}
