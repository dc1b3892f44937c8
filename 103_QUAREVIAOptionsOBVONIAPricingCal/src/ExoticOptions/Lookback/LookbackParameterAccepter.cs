/*
 * Takes values that a COM client pushes one at a time and writes them into one
 * LookbackPricingInput; the solver choice goes onto one LookbackModel. Both are built in the
 * constructor and returned through properties, so the caller can run the model on them. List
 * parameters arrive as doubles used as positions in a list. The lookback type is resolved through
 * this class's own LookbackTypeList rather than through the specification's items. Days to
 * expiration and days in year are kept here and combined into TimeToExpiration whenever either one
 * changes.
 */
using System;
using System.Collections.Generic;
using Option = QUAREVIA.Options.Domain.Data.OptionType;
using UnderlyingModelType = QUAREVIA.Options.Service.PricingCalculators.UnderlyingType;
using OptionStyle = QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces.eOptionStyle;
using ImpliedVolatilitySolverType = QUAREVIA.Options.Service.PricingCalculators.ImpliedVolatilitySolverType;
using LookbackPricingInput = QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.Lookback.LookbackPricingInput;
using LookbackModel = QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.Lookback.LookbackModel;
using LookbackType = QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.Lookback.LookbackType;
using QUAREVIA.Options.Service.PricingCalculators;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.Lookback
{
    internal sealed class LookbackParameterAccepter : IModelParameterAccepter<LookbackPricingInput>
    {
        /// <summary>
        /// An entry's position in this array is the value a client sends for the lookback type: 0
        /// selects FloatingLookback and 1 selects FixedLookback. Reordering the entries changes
        /// what existing index values mean.
        /// </summary>
        public static readonly IList<KeyValuePair<string, LookbackType>> LookbackTypeList = new KeyValuePair<string, LookbackType>[]
                                                                       {
                                                                           new KeyValuePair<string, LookbackType>("Floating Strike",
                                                                                                                  LookbackType.FloatingLookback),
                                                                           new KeyValuePair<string, LookbackType>("Fixed Strike",
                                                                                                                  LookbackType.FixedLookback),
                                                                       };

        private readonly LookbackPricingInput _pricingInput;
        private readonly LookbackModel _pricingModel;
        /// <summary>
        /// Whole days to expiry. It is zero until first set, and it is kept so TimeToExpiration can
        /// be rebuilt when days in year changes.
        /// </summary>
        private double _daysToExpiration;
        /// <summary>
        /// Defaults to 365 from ModelConstants, so days to expiration alone gives a year fraction.
        /// </summary>
        private int _daysInYear = ModelConstants.DEFAULT_DAYS_IN_YEAR;

        public LookbackParameterAccepter()
        {
            _pricingInput = new LookbackPricingInput();
            _pricingModel = new LookbackModel();
        }

        #region Implementation of IModelParameterAccepter<LookbackPricingInput>

        public LookbackPricingInput PricingInputData
        {
            get { return _pricingInput; }
        }

        public IPricingModel<LookbackPricingInput> PricingModel
        {
            get { return _pricingModel; }
        }

        public void SetParameterValue(ParameterSpecification parameterSpecification, double parameterValue)
        {
            switch (parameterSpecification.Identifier)
            {
                #region VersionSpecific != VS2008
                case ParameterIdentifier.ForiegnInterestRate:
                    {
                        _pricingInput.ForeignInterestRate = parameterValue;
                        break;
                    }

                case ParameterIdentifier.IVSolverType:
                    {
                        // The value is cast to int and used as a position in the specification's
                        // item list. The item text found there is looked up by name to choose the
                        // solver on the model.
                        _pricingModel.ImpliedVolatilitySolverType = ImpliedVolatilitySolverType.FindByName(
                            parameterSpecification.ItemList[(int)parameterValue]);
                        break;
                    }

                case ParameterIdentifier.LookbackType:
                    {
                        // The cast truncates, so 1.0 selects Fixed Strike and 0.0 selects Floating
                        // Strike; a position outside the two entries fails in the array indexer.
                        _pricingInput.LookbackModelType = LookbackTypeList[(int)parameterValue].Value;
                        break;
                    }
                #endregion

                case ParameterIdentifier.HighestPrice:
                    {
                        // Stored on the input, whose setter checks it against zero.
                        // LookbackTheoVCalculator later passes it on as the observed extreme for
                        // fixed calls and floating puts.
                        _pricingInput.HighestPrice = parameterValue;
                        break;
                    }

                case ParameterIdentifier.LowestPrice:
                    {
                        // Used in the opposite cases, fixed puts and floating calls.
                        _pricingInput.LowestPrice = parameterValue;
                        break;
                    }

                // Both identifiers are accepted and dropped rather than thrown on.
                // LookbackPricingInput has no underlying type property, and
                // LookbackTheoVCalculator fixes Currency on its inner inputs.
                case ParameterIdentifier.UnderlyingType:
                case ParameterIdentifier.OptionExerciseType:
                    {
                        // This parameter is not supported by this model.

                        break;
                    }

                default:
                    // Identifiers not listed above, such as BarrierType or Dividends, end the call
                    // with an ArgumentException.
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
                    // Truncated to whole days, so 45.9 becomes 45, and then the year fraction is
                    // rebuilt.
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
                    // Also truncated. Rebuilding here means days in year and days to expiration
                    // can arrive in either order.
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
            // A double over an int yields a fraction: 45 days over the default 365 gives about
            // 0.123 years, which the input's setter then checks against zero.
            _pricingInput.TimeToExpiration = _daysToExpiration / _daysInYear;
        }
    }
}
