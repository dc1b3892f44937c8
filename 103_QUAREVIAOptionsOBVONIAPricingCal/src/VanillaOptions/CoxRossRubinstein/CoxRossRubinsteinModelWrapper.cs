/*
 * Publishes the Cox-Ross-Rubinstein model to COM through the PricingModelAdapter base, with
 * American exercise and a futures underlying as defaults. Its seven parameters are split at run
 * time. Style, underlying, dividends and foreign rate are stored on the pricing input by
 * VanillaParameterAccepter. Solver, iteration number and smoothing go on to
 * CoxRossRubinsteinConfigurator.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces;
using QUAREVIA.Options.Service.PricingCalculators;
using QUAREVIA.Options.Service.PricingCalculators.VanillaOptions;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.VanillaOptions.CoxRossRubinstein
{
    [ComVisible(true)]
    [Guid("16E41EDD-272C-4bba-929A-EA2625F192D7")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ICQGOptionsModelOutputs))]
    public sealed class CoxRossRubinsteinModelWrapper : PricingModelAdapter<VanillaPricingInput>
    {
        private const int MODEL_TYPE_MASK = 31;
        private static readonly string _modelShortName = "Cox-Ross-Rubinstein";
        private static readonly string _modelLongName = "Cox-Ross-Rubinstein model";
        /// <summary>
        /// Unlike the European-only wrappers, both the option style list and the underlying type
        /// list are created with true as their first argument. It is also the only list here with
        /// iteration and smoothing entries.
        /// </summary>
        private static readonly IList<ParameterSpecification> _parameterSpecifications = new[]
        {
            ParameterSpecificationFactory.CreateOptionStyleList(true, eOptionStyle.American),
            ParameterSpecificationFactory.CreateUnderlyingTypeList(true, eUnderlyingType.Futures),
            ParameterSpecificationFactory.CreateSolverList(true, ImpliedVolatilitySolverType.BRENT),
            ParameterSpecificationFactory.CreateDividendParameter(),
            ParameterSpecificationFactory.CreateForeignIRParameter(),
            ParameterSpecificationFactory.CreateIterationNumberParameter(),
            ParameterSpecificationFactory.CreateSmoothingParameter()
        };

        static CoxRossRubinsteinModelWrapper()
        {
        }

        /// <summary>
        /// A new configurator per instance keeps time steps and smoothing settings separate between
        /// wrappers.
        /// </summary>
        public CoxRossRubinsteinModelWrapper() : base(_modelShortName, _modelLongName, MODEL_TYPE_MASK,
                                                      255,
                                                      127,
                                                       _parameterSpecifications,
                                                       new VanillaParameterAccepter(new CoxRossRubinsteinConfigurator()))
        {}
    }
}
