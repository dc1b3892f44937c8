/*
 * Declares four COM-visible wrappers (Black, Black-Scholes, Garman-Kohlhagen and Merton) that all
 * price through a BlackScholesConfigurator model and differ only in names, type mask and parameter
 * lists. Each wrapper hands its static parameter list and a new VanillaParameterAccepter to the
 * PricingModelAdapter base, so one wrapper instance owns one pricing input and one model. The
 * accepter writes dividend yield and foreign rate onto the input directly. That is how Merton and
 * Garman-Kohlhagen add those parameters without a configurator of their own.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces;
using QUAREVIA.Options.Service.PricingCalculators;
using QUAREVIA.Options.Service.PricingCalculators.VanillaOptions;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.VanillaOptions.BlackScholes
{
    /// <summary>
    /// Black's model defaults to European options on futures and solves implied volatility with
    /// Brent. It uses the same MODEL_TYPE_MASK value, 9, as the Bachelier wrapper.
    /// </summary>
    [ComVisible(true)]
    [Guid("EF67E907-3008-4c39-91A0-5ECCF4679134")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ICQGOptionsModelOutputs))]
    public sealed class BlackModelWrapper : PricingModelAdapter<VanillaPricingInput>
    {
        private const int MODEL_TYPE_MASK = 9;
        private static readonly string _modelShortName = "Black";
        private static readonly string _modelLongName = "Black model";
        /// <summary>
        /// Built once when the type is first used and shared by every instance; the constructor
        /// only passes the reference to the base.
        /// </summary>
        private static readonly IList<ParameterSpecification> _parameterSpecifications = new[]
        {
            ParameterSpecificationFactory.CreateOptionStyleList(false, eOptionStyle.European),
            ParameterSpecificationFactory.CreateUnderlyingTypeList(false, eUnderlyingType.Futures),
            ParameterSpecificationFactory.CreateSolverList(true, ImpliedVolatilitySolverType.BRENT)
        };

        /// <summary>
        /// Empty, but its presence keeps static initialization lazy until the first use of this
        /// type, as in the other wrappers here.
        /// </summary>
        static BlackModelWrapper()
        {
        }

        /// <summary>
        /// A new configurator per instance means a solver choice set on one wrapper does not carry
        /// over to another.
        /// </summary>
        public BlackModelWrapper()
            : base(_modelShortName, _modelLongName, MODEL_TYPE_MASK,
                  255,
                  127,
                  _parameterSpecifications,
                  new VanillaParameterAccepter(new BlackScholesConfigurator()))
        { }
    }

    /// <summary>
    /// Black-Scholes uses the same model and solver setup as Black, but the underlying type list
    /// defaults to equity and the mask is 10, the same value Merton uses.
    /// </summary>
    [ComVisible(true)]
    [Guid("25F17EC1-24CA-4c4f-B958-CB7A9392B1F4")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ICQGOptionsModelOutputs))]
    public sealed class BlackScholesModelWrapper : PricingModelAdapter<VanillaPricingInput>
    {
        private const int MODEL_TYPE_MASK = 10;
        private static readonly string _modelShortName = "Black-Scholes";
        private static readonly string _modelLongName = "Black-Scholes model";
        /// <summary>
        /// It differs from Black's list only in the default underlying type passed to
        /// CreateUnderlyingTypeList.
        /// </summary>
        private static readonly IList<ParameterSpecification> _parameterSpecifications = new[]
        {
            ParameterSpecificationFactory.CreateOptionStyleList(false, eOptionStyle.European),
            ParameterSpecificationFactory.CreateUnderlyingTypeList(false, eUnderlyingType.Equity),
            ParameterSpecificationFactory.CreateSolverList(true, ImpliedVolatilitySolverType.BRENT)
        };

        static BlackScholesModelWrapper()
        {
        }

        public BlackScholesModelWrapper()
            : base(_modelShortName, _modelLongName, MODEL_TYPE_MASK,
                  255,
                  127,
                  _parameterSpecifications,
                  new VanillaParameterAccepter(new BlackScholesConfigurator()))
        { }
    }

    /// <summary>
    /// Garman-Kohlhagen defaults the underlying to currency and adds a foreign interest rate
    /// parameter, which VanillaParameterAccepter writes to ForeignInterestRate on the pricing
    /// input.
    /// </summary>
    [ComVisible(true)]
    [Guid("A7FABE19-C5A9-4f6b-B547-5CB5A755ED95")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ICQGOptionsModelOutputs))]
    public sealed class GarmanKohlhagenModelWrapper : PricingModelAdapter<VanillaPricingInput>
    {
        private const int MODEL_TYPE_MASK = 24;
        private static readonly string _modelShortName = "Garman-Kohlhagen";
        private static readonly string _modelLongName = "Garman-Kohlhagen model";
        /// <summary>
        /// This is the one list of the four with a fourth entry for foreign interest rate.
        /// </summary>
        private static readonly IList<ParameterSpecification> _parameterSpecifications = new[]
        {
            ParameterSpecificationFactory.CreateOptionStyleList(false, eOptionStyle.European),
            ParameterSpecificationFactory.CreateUnderlyingTypeList(false, eUnderlyingType.Currency),
            ParameterSpecificationFactory.CreateSolverList(true, ImpliedVolatilitySolverType.BRENT),
            ParameterSpecificationFactory.CreateForeignIRParameter()
        };

        static GarmanKohlhagenModelWrapper()
        {
        }

        public GarmanKohlhagenModelWrapper()
            : base(_modelShortName, _modelLongName, MODEL_TYPE_MASK,
                  255,
                  127,
                  _parameterSpecifications,
                  new VanillaParameterAccepter(new BlackScholesConfigurator()))
        { }
    }

    /// <summary>
    /// Merton is the Black-Scholes setup plus a dividend parameter, which the accepter stores as
    /// DividendYield on the pricing input.
    /// </summary>
    [ComVisible(true)]
    [Guid("272F9D1D-696D-487d-9B5F-7403782691AA")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ICQGOptionsModelOutputs))]
    public sealed class MertonModelWrapper : PricingModelAdapter<VanillaPricingInput>
    {
        private const int MODEL_TYPE_MASK = 10;
        private static readonly string _modelShortName = "Merton";
        private static readonly string _modelLongName = "Merton's model";
        private static readonly IList<ParameterSpecification> _parameterSpecifications = new[]
        {
            ParameterSpecificationFactory.CreateOptionStyleList(false, eOptionStyle.European),
            ParameterSpecificationFactory.CreateUnderlyingTypeList(false, eUnderlyingType.Equity),
            ParameterSpecificationFactory.CreateSolverList(true, ImpliedVolatilitySolverType.BRENT),
            ParameterSpecificationFactory.CreateDividendParameter()
        };

        static MertonModelWrapper()
        {
        }

        public MertonModelWrapper() : base(_modelShortName, _modelLongName, MODEL_TYPE_MASK,
                                           255,
                                           127,
                                           _parameterSpecifications,
                                           new VanillaParameterAccepter(new BlackScholesConfigurator()))
        { }
    }
}
