using QUAREVIA.Options.Service.PricingCalculators;
using QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators
{
    /// <summary>
    /// Defines functionality of parameter acceptence which represents input information from outside world
    /// (i.e. from COM environment) to the algorithm.
    /// </summary>
    /// <typeparam name="PricingInput">A pricing input type which is transmitted to the method PricingModel.Calculate().</typeparam>
    internal interface IModelParameterAccepter<PricingInput>
    {
        /// <summary>
        /// Represents a framework pricing input. It's passed to PricingModel.Calculate().
        /// </summary>
        PricingInput PricingInputData { get; }
        /// <summary>
        /// Represents a framework pricing model.
        /// </summary>
        IPricingModel<PricingInput> PricingModel { get; }

        /// <summary>
        /// Receives the selected index or numeric value for one parameter. Unknown identifiers are
        /// expected to throw.
        /// </summary>
        void SetParameterValue(ParameterSpecification parameterSpecification, double parameterValue);
        
        /// <summary>
        /// Receives one platform input. Truncation and validation happen in the implementations.
        /// </summary>
        void SetInputValue(eOptionModelInputType inputType, double inputValue);
    }
}
