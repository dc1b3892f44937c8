/*
 * Publishes the Bachelier model to COM through the PricingModelAdapter base. It passes names, a
 * type mask, a three-entry parameter list and an accepter wrapped around a new
 * BachelierConfigurator. Option style defaults to European, the underlying to futures and the
 * implied volatility solver to Brent.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces;
using QUAREVIA.Options.Service.PricingCalculators;
using QUAREVIA.Options.Service.PricingCalculators.VanillaOptions;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.VanillaOptions.Bachelier
{
    [ComVisible(true)]
    [Guid("61EBEA3A-87F8-40BD-840C-1E5C29D0E90A")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ICQGOptionsModelOutputs))]
    public sealed class BachelierModelWrapper : PricingModelAdapter<VanillaPricingInput>
    {
        private const int MODEL_TYPE_MASK = 9;
        private static readonly string _modelShortName = "Bachelier";
        private static readonly string _modelLongName = "Bachelier model";
        private static readonly IList<ParameterSpecification> _parameterSpecifications = new[]
        {
            ParameterSpecificationFactory.CreateOptionStyleList(false, eOptionStyle.European),
            ParameterSpecificationFactory.CreateUnderlyingTypeList(false, eUnderlyingType.Futures),
            ParameterSpecificationFactory.CreateSolverList(true, ImpliedVolatilitySolverType.BRENT)
        };

        static BachelierModelWrapper()
        {
        }

        /// <summary>
        /// Unlike the other vanilla wrappers, which use the one-argument accepter constructor and
        /// so pass true, this one passes false for verifyPositivePrice when the accepter builds its
        /// VanillaPricingInput.
        /// </summary>
        public BachelierModelWrapper() : base(_modelShortName, _modelLongName, MODEL_TYPE_MASK,
                                           255,
                                           127,
                                           _parameterSpecifications,
                                           new VanillaParameterAccepter(new BachelierConfigurator(), false))
        {}
    }
}
