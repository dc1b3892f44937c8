/*
 * Exposes a vanilla barrier pricing model to COM callers by handing a name pair, a type mask, a
 * parameter list and a new VanillaBarrierParameterAccepter to the PricingModelAdapter base. The
 * class itself only supplies configuration and has no pricing logic of its own.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces;
using QUAREVIA.Options.Service.PricingCalculators;
using QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.VanillaBarrier;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.VanillaBarrier
{
    [ComVisible(true)]
    [Guid("524E7D9E-EAA1-48ee-83BB-3623CBA8613D")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ICQGOptionsModelOutputs))]
    public sealed class VanillaBarrierModelWrapper : PricingModelAdapter<VanillaBarrierPricingInput>
    {
        private const int MODEL_TYPE_MASK = 40;
        private static readonly string _modelShortName = "Exotic Barrier";
        private static readonly string _modelLongName = "Vanilla Exotic Barrier model ";
        /// <summary>
        /// Shared by every instance. Besides the option style, underlying type and solver entries
        /// that the vanilla models also list, it adds foreign interest rate, barrier type, barrier
        /// value and rebate.
        /// </summary>
        private static readonly IList<ParameterSpecification> _parameterSpecifications = new[]
        {
            ParameterSpecificationFactory.CreateOptionStyleList(false, eOptionStyle.European),
            ParameterSpecificationFactory.CreateUnderlyingTypeList(false, eUnderlyingType.Currency),
            ParameterSpecificationFactory.CreateSolverList(true, ImpliedVolatilitySolverType.BRENT),
            ParameterSpecificationFactory.CreateForeignIRParameter(),
            ParameterSpecificationFactory.CreateBarrierTypeList(),
            ParameterSpecificationFactory.CreateBarrierValueParameter(),
            ParameterSpecificationFactory.CreateBarrierRebateParameter()
        };

        /// <summary>
        /// An explicit static constructor, even an empty one, stops the type being marked
        /// beforefieldinit, so the static fields above are initialized at the first use of the
        /// type.
        /// </summary>
        static VanillaBarrierModelWrapper()
        {
        }

        /// <summary>
        /// Each instance builds its own accepter instead of sharing one.
        /// </summary>
        public VanillaBarrierModelWrapper()
            : base(
                _modelShortName, _modelLongName, MODEL_TYPE_MASK,
                255,
                127,
                _parameterSpecifications,
                new VanillaBarrierParameterAccepter())
        {}
    }
}
