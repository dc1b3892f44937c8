/*
 * Collects values that a COM client sends one at a time and writes them into a single
 * AssetOrNothingPricingInput; the solver choice goes onto a single AssetOrNothingModel instead.
 * Both objects are created in the constructor and exposed through properties, so the caller can
 * run the model on the filled input. List-type parameters arrive as doubles that are used as
 * positions in the specification's ItemList. Days to expiration and days in year are held here and
 * turned into a year fraction whenever either one changes, so they may be set in any order.
 */
using System;
using Option = QUAREVIA.Options.Domain.Data.OptionType;
using UnderlyingModelType = QUAREVIA.Options.Service.PricingCalculators.UnderlyingType;
using OptionStyle = QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces.eOptionStyle;
using ImpliedVolatilitySolverType = QUAREVIA.Options.Service.PricingCalculators.ImpliedVolatilitySolverType;
using AssetOrNothingPricingInput = QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.AssetOrNothing.AssetOrNothingPricingInput;
using AssetOrNothingModel = QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.AssetOrNothing.AssetOrNothingModel;
using QUAREVIA.Options.Service.PricingCalculators;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.AssetOrNothing
{
    
    /// <summary>
    /// Transmits input and mode data from COM client to the model and backward.
    /// </summary>
    internal sealed class AssetOrNothingParameterAccepter : IModelParameterAccepter<AssetOrNothingPricingInput>
    {
        private readonly AssetOrNothingPricingInput _pricingInput;
        private readonly AssetOrNothingModel _pricingModel;
        /// <summary>
        /// Whole days to expiry. It stays zero until the first INPUT_TYPE_DAYS_TO_EXP arrives, and
        /// it is kept so the year fraction can be rebuilt when days in year changes later.
        /// </summary>
        private double _daysToExpiration;
        /// <summary>
        /// Starts at ModelConstants.DEFAULT_DAYS_IN_YEAR (365), so a days-to-expiration value alone
        /// already yields a year fraction.
        /// </summary>
        private int _daysInYear = ModelConstants.DEFAULT_DAYS_IN_YEAR;

        public AssetOrNothingParameterAccepter()
        {
            _pricingInput = new AssetOrNothingPricingInput();
            _pricingModel = new AssetOrNothingModel();
        }

        #region Implementation of IModelParameterAccepter<AssetOrNothingPricingInput>

        public AssetOrNothingPricingInput PricingInputData
        {
            get { return _pricingInput; }
        }

        public IPricingModel<AssetOrNothingPricingInput> PricingModel
        {
            get { return _pricingModel; }
        }

        public void SetParameterValue(ParameterSpecification parameterSpecification, double parameterValue)
        {
            switch (parameterSpecification.Identifier)
            {
                #region VersionSpecific != VS2008
                case ParameterIdentifier.UnderlyingType:
                    {
                        // The parameterValue is cast to int, which drops any fraction, and used as
                        // a position in the specification's item list. The item text at that
                        // position is converted to the underlying type, and a position outside the
                        // list fails in the list indexer.
                        _pricingInput.UnderlyingType = ComEnumConverter.ConvertUnderlyingType(
                            parameterSpecification.ItemList[(int)parameterValue]);
                        break;
                    }

                case ParameterIdentifier.ForiegnInterestRate:
                    {
                        _pricingInput.ForeignInterestRate = parameterValue;
                        break;
                    }

                case ParameterIdentifier.IVSolverType:
                    {
                        // Uses the same index rule as the underlying type. The item text is looked
                        // up by name to pick the solver, which is set on the model rather than on
                        // the pricing input.
                        _pricingModel.ImpliedVolatilitySolverType = ImpliedVolatilitySolverType.FindByName(
                            parameterSpecification.ItemList[(int)parameterValue]);
                        break;
                    }

                // Accepted with no effect, instead of falling through to the throwing default.
                case ParameterIdentifier.OptionExerciseType:
                    {
                        // This parameter is not supported by this model.

                        break;
                    }
                #endregion

                default:
                    // Any other identifier, including ones declared in ParameterIdentifier but not
                    // handled here, ends the call with an ArgumentException that names it.
                    throw new ArgumentException(
                        String.Format(
                            "The incorrect parameter identifier ({0}) came.", parameterSpecification.Identifier));
            }
        }

        public void SetInputValue(QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces.eOptionModelInputType inputType, double inputValue)
        {
            switch (inputType)
            {
                case QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces.eOptionModelInputType.INPUT_TYPE_IS_CALL:
                    _pricingInput.OptionType = ComEnumConverter.ConvertToOptionType(inputValue);
                    break;
                case QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces.eOptionModelInputType.INPUT_TYPE_STRIKE_PRICE:
                    _pricingInput.Strike = inputValue;
                    break;
                case QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces.eOptionModelInputType.INPUT_TYPE_UNDER_PRICE:
                    _pricingInput.UnderlyingPrice = inputValue;
                    break;
                case QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces.eOptionModelInputType.INPUT_TYPE_DAYS_TO_EXP:
                    // The cast drops any fraction, so 30.7 becomes 30 whole days before the year
                    // fraction is rebuilt.
                    _daysToExpiration = (int)inputValue;
                    updateTimeToExpiration();
                    break;
                case QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces.eOptionModelInputType.INPUT_TYPE_INTEREST_RATE:
                    _pricingInput.InterestRate = inputValue;
                    break;
                case QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces.eOptionModelInputType.INPUT_TYPE_VOLATILITY:
                    _pricingInput.Volatility = inputValue;
                    break;
                case QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces.eOptionModelInputType.INPUT_TYPE_DAYS_IN_YEAR:
                    // Also truncated to whole days. Rebuilding here keeps the time to expiration
                    // right when days in year arrives after days to expiration.
                    _daysInYear = (int)inputValue;
                    updateTimeToExpiration();
                    break;
                default:
                    throw new ArgumentException(
                        String.Format("Specified input type ({0}) isn't supported.", inputType),"inputType");
            }
        }
        #endregion

        private void updateTimeToExpiration()
        {
            // A double divided by an int gives a fractional result: 30 days over 365 gives about
            // 0.0822 years, and over 360 about 0.0833.
            _pricingInput.TimeToExpiration = _daysToExpiration / _daysInYear;
        }
    }
}
