/*
 * Configures a CoxRossRubinsteinModel from the parameters the accepter passes on: solver type,
 * number of time steps and smoothing factor. Any other identifier raises an ArgumentException.
 */
using System;
using QUAREVIA.Options.Service.PricingCalculators;
using QUAREVIA.Options.Service.PricingCalculators.VanillaOptions;
using QUAREVIA.Options.Service.PricingCalculators.VanillaOptions.CoxRossRubinstein;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.VanillaOptions.CoxRossRubinstein
{
    internal sealed class CoxRossRubinsteinConfigurator : IModelConfigurator<VanillaPricingInput>
    {
        private readonly CoxRossRubinsteinModel _pricingModel;

        public CoxRossRubinsteinConfigurator()
        {
            _pricingModel = new CoxRossRubinsteinModel();
        }

        public Service.PricingCalculators.IPricingModel<VanillaPricingInput> PricingModel
        {
            get { return _pricingModel; }
        }

        public void ApplyConfiguration(ParameterSpecification parameterSpecification, double parameterValue)
        {
            // The solver value indexes ItemList, while the two numeric parameters are truncated by
            // their int casts. For example, an iteration value of 150.9 sets 150 time steps.
            switch (parameterSpecification.Identifier)
            {
                case ParameterIdentifier.IVSolverType:
                    _pricingModel.ImpliedVolatilitySolverType = ImpliedVolatilitySolverType.FindByName(parameterSpecification.ItemList[(int)parameterValue]);
                    break;
                case ParameterIdentifier.IterationNumber:
                    _pricingModel.NumberOfTimeSteps = (int)parameterValue;
                    break;
                case ParameterIdentifier.SmoothingFactor:
                    // SmoothingFactor is also cast to int, so a fractional smoothing value loses
                    // its fraction.
                    _pricingModel.SmoothingFactor = (int)parameterValue;
                    break;
                default:
                    // Names parameterSpecification as the bad argument; the message carries the
                    // identifier that matched no case.
                    throw new ArgumentException(string.Format("Specified configuration parameter ({0}) isn't supported.",
                                                                parameterSpecification.Identifier), "parameterSpecification");
            }
        }
    }
}
