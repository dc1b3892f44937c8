/*
 * Exposes the asset-or-nothing pricing model to COM clients by handing the PricingModelAdapter
 * base a set of display names, a model type mask, the shared input and output masks, a parameter
 * specification list and a new AssetOrNothingParameterAccepter. The static constructor builds the
 * names and the list once, and every wrapper instance shares them. Each instance owns its own
 * accepter, and so its own pricing input and model.
 */
using OptionStyle = QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces.eOptionStyle;
using System.Collections.Generic;
using QUAREVIA.Options.Service.PricingCalculators;
using System.Runtime.InteropServices;
using QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces;
using QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.AssetOrNothing;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.AssetOrNothing
{
    /// <summary>
    /// Represents interface which is accessible for COM client. Supports the "AssetOrNothing" model that is described in
    /// QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.AssetOrNothing.AssetOrNothingModel class.
    /// </summary>
    [ComVisible(true)]
    [GuidAttribute("61F0329B-CBFF-44cc-A112-7D5FF0E3EDC0")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ICQGOptionsModelOutputs))]
    public sealed class AssetOrNothingModelWrapper : PricingModelAdapter<AssetOrNothingPricingInput>
    {
        private static readonly string _modelShortName;
        private static readonly string _modelLongName;
        /// <summary>
        /// Built once in the static constructor and shared read-only by all instances. Each entry's
        /// Identifier ends up in AssetOrNothingParameterAccepter.SetParameterValue, whose default
        /// case throws for any identifier it does not list.
        /// </summary>
        private static readonly IList<ParameterSpecification> _parameterSpecifications;

        /// <summary>
        /// Passed unchanged to the base constructor, next to the input and output masks from
        /// ModelConstants.
        /// </summary>
        private const int MODEL_TYPE_MASK = 72;

        static AssetOrNothingModelWrapper()
        {
            _modelShortName = "Exotic Binary AON";
            _modelLongName = "Exotic Binary AON model ";
            _parameterSpecifications =
                new[]
                    {
                        ParameterSpecificationFactory.CreateOptionStyleList(false, OptionStyle.European),
                        ParameterSpecificationFactory.CreateUnderlyingTypeList(false, eUnderlyingType.Currency),
                        ParameterSpecificationFactory.CreateSolverList(true,ImpliedVolatilitySolverType.BRENT),
                        ParameterSpecificationFactory.CreateForeignIRParameter(),
                    };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetOrNothingModelWrapper"/> class.
        /// </summary>
        public AssetOrNothingModelWrapper()
            : base(_modelShortName, _modelLongName, MODEL_TYPE_MASK, ModelConstants.MODEL_INPUT_MASK,
                   ModelConstants.MODEL_OUTPUT_MASK, _parameterSpecifications,
                   new AssetOrNothingParameterAccepter())
        {}
    }
}
