/*
 * Exposes the lookback pricing model to COM clients through the PricingModelAdapter base. It
 * passes the base display names, a model type mask, the shared input and output masks, a
 * specification list and a new LookbackParameterAccepter. The names and the list are built once in
 * the static constructor and shared by every instance, while each instance owns its accepter and
 * therefore its own pricing input and LookbackModel.
 */
using OptionStyle = QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces.eOptionStyle;
using System.Collections.Generic;
using QUAREVIA.Options.Service.PricingCalculators;
using System.Runtime.InteropServices;
using QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces;
using QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.Lookback;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.Lookback
{
    /// <summary>
    /// Represents the interface which is accessible for COM client. Supports the "Lookback" model that is described in
    /// QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.Lookback.LookbackModel class.
    /// </summary>
    [ComVisible(true)]
    [GuidAttribute("5F7D118D-B45C-42ed-9C63-199B4AFA4710")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ICQGOptionsModelOutputs))]
    public sealed class LookbackModelWrapper : PricingModelAdapter<LookbackPricingInput>
    {
        /// <summary>
        /// Same text as the keys of LookbackParameterAccepter.LookbackTypeList, where Floating
        /// Strike sits at index 0 and Fixed Strike at index 1.
        /// </summary>
        internal const string FLOATING_LOOKBACK_NAME = "Floating Strike";
        internal const string FIXED_LOOKBACK_NAME = "Fixed Strike";

        private static readonly string _modelShortName;
        private static readonly string _modelLongName;
        /// <summary>
        /// Adds lookback type, lowest price and highest price entries to the set used by the
        /// asset-or-nothing wrapper. Each entry's Identifier is dispatched in
        /// LookbackParameterAccepter.SetParameterValue, which throws for identifiers it does not
        /// list.
        /// </summary>
        private static readonly IList<ParameterSpecification> _parameterSpecifications;

        /// <summary>
        /// Passed to the base constructor unchanged.
        /// </summary>
        private const int MODEL_TYPE_MASK = 136;

        static LookbackModelWrapper()
        {
            _modelShortName = "Exotic Lookback";
            _modelLongName = "Exotic Lookback model";
            _parameterSpecifications =
                new[]
                    {
                        ParameterSpecificationFactory.CreateOptionStyleList(false, OptionStyle.European),
                        ParameterSpecificationFactory.CreateUnderlyingTypeList(false, eUnderlyingType.Currency),
                        ParameterSpecificationFactory.CreateSolverList(true,ImpliedVolatilitySolverType.BRENT),
                        ParameterSpecificationFactory.CreateForeignIRParameter(),
                        ParameterSpecificationFactory.CreateLookbackTypeList(),
                        ParameterSpecificationFactory.CreateLowestPriceParameter(),
                        ParameterSpecificationFactory.CreateHighestPriceParameter(),
                    };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LookbackModelWrapper"/> class.
        /// </summary>
        public LookbackModelWrapper()
            : base(_modelShortName, _modelLongName, MODEL_TYPE_MASK, ModelConstants.MODEL_INPUT_MASK,
                   ModelConstants.MODEL_OUTPUT_MASK, _parameterSpecifications,
                   new LookbackParameterAccepter())
        {}
    }
}
