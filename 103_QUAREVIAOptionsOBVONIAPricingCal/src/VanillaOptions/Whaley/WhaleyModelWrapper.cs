/*
 * Publishes Whaley's model to COM through the PricingModelAdapter base, with American exercise and
 * a futures underlying as defaults. Dividend and foreign rate parameters are stored on the pricing
 * input by VanillaParameterAccepter, while the solver choice reaches WhaleyConfigurator. Unlike
 * Cox-Ross-Rubinstein, it offers no iteration or smoothing parameters.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces;
using QUAREVIA.Options.Service.PricingCalculators;
using QUAREVIA.Options.Service.PricingCalculators.VanillaOptions;
using QUAREVIA.Options.Service.PricingCalculators.VanillaOptions.Whaley;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.VanillaOptions.Whaley
{
    [ComVisible(true)]
    [Guid("5266AA46-21D7-4c9f-B764-BC135459891A")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ICQGOptionsModelOutputs))]
    public sealed class WhaleyModelWrapper : PricingModelAdapter<VanillaPricingInput>
    {
        private const int MODEL_TYPE_MASK = 23;
        private static readonly string _modelShortName = "Whaley";
        private static readonly string _modelLongName = "Whaley's model";
        /// <summary>
        /// Five entries; the option style list is created with false and the underlying type list
        /// with true as the first argument.
        /// </summary>
        private static readonly IList<ParameterSpecification> _parameterSpecifications = new[]
        {
            ParameterSpecificationFactory.CreateOptionStyleList(false, eOptionStyle.American),
            ParameterSpecificationFactory.CreateUnderlyingTypeList(true, eUnderlyingType.Futures),
            ParameterSpecificationFactory.CreateSolverList(true, ImpliedVolatilitySolverType.BRENT),
            ParameterSpecificationFactory.CreateDividendParameter(),
            ParameterSpecificationFactory.CreateForeignIRParameter()
        };

        static WhaleyModelWrapper()
        {
        }

        /// <summary>
        /// The one-argument accepter constructor is used, so the pricing input is built with
        /// verifyPositivePrice true.
        /// </summary>
        public WhaleyModelWrapper() : base(_modelShortName, _modelLongName, MODEL_TYPE_MASK,
                                           255,
                                           127,
                                           _parameterSpecifications,
                                           new VanillaParameterAccepter(new WhaleyConfigurator()))
        {}
    }
}
