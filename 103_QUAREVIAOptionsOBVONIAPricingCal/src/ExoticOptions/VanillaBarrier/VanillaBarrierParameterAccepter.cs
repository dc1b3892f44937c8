/*
 * Takes values that a COM client pushes one at a time and writes them into one vanilla barrier
 * pricing input; the solver choice is set on one barrier model. Both are created in the
 * constructor and returned through properties for the caller to run. Parameters carry the
 * underlying type, foreign interest rate, barrier type, barrier level and rebate, and list-type
 * values are positions in a list. Days to expiration and days in year are kept here and combined
 * into the input's TimeToExpiration whenever either one changes, so their order of arrival does
 * not matter.
 */
using System;
using System.Collections.Generic;
using Option = QUAREVIA.Options.Domain.Data.OptionType;
using UnderlyingModelType = QUAREVIA.Options.Service.PricingCalculators.UnderlyingType;
using OptionStyle = QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces.eOptionStyle;
using ImpliedVolatilitySolverType = QUAREVIA.Options.Service.PricingCalculators.ImpliedVolatilitySolverType;
using VBPricingInput = QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.VanillaBarrier.VanillaBarrierPricingInput;
using VBModelType = QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.VanillaBarrier.BarrierType;
using VBModel = QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.VanillaBarrier.VanillaBarrierModel;
using QUAREVIA.Options.Service.PricingCalculators;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.VanillaBarrier
{
    internal sealed class VanillaBarrierParameterAccepter : IModelParameterAccepter<VBPricingInput>
    {
        /// <summary>
        /// An entry's position in this array is the value a client sends for the barrier type: 0 is
        /// Up and Out, 1 Up and In, 2 Down and In and 3 Down and Out, so a value of 2 selects
        /// DownAndIn. Reordering the entries changes the meaning of stored index values.
        /// </summary>
        public static readonly IList<KeyValuePair<string, VBModelType>> BarrierTypeList = new KeyValuePair<string, VBModelType>[]
                                                                       {
                                                                           new KeyValuePair<string, VBModelType>("Up and Out",
                                                                                                                 VBModelType.UpAndOut),
                                                                           new KeyValuePair<string, VBModelType>("Up and In",
                                                                                                                 VBModelType.UpAndIn),
                                                                           new KeyValuePair<string, VBModelType>("Down and In",
                                                                                                                 VBModelType.DownAndIn),
                                                                           new KeyValuePair<string, VBModelType>("Down and Out",
                                                                                                                 VBModelType.DownAndOut),
                                                                       };

        private readonly VBPricingInput _pricingInput;
        private readonly VBModel _pricingModel;
        /// <summary>
        /// Whole days to expiry. It is zero until the first INPUT_TYPE_DAYS_TO_EXP, and it is kept
        /// so the year fraction can be rebuilt when days in year changes.
        /// </summary>
        private double _daysToExpiration;
        /// <summary>
        /// Defaults to 365 from ModelConstants, so days to expiration alone already gives a year
        /// fraction.
        /// </summary>
        private int _daysInYear = ModelConstants.DEFAULT_DAYS_IN_YEAR;

        public VanillaBarrierParameterAccepter()
        {
            _pricingInput = new VBPricingInput();
            _pricingModel = new VBModel();
        }

        #region Implementation of IModelParameterAccepter<VBPricingInput>

        public VBPricingInput PricingInputData
        {
            get { return _pricingInput; }
        }

        public IPricingModel<VBPricingInput> PricingModel
        {
            get { return _pricingModel; }
        }

        public void SetParameterValue(ParameterSpecification parameterSpecification, double parameterValue)
        {
            switch (parameterSpecification.Identifier)
            {
                case ParameterIdentifier.UnderlyingType:
                    {
                        // The parameterValue is cast to int, which drops any fraction, and used as
                        // a position in the specification's item list. The item text is converted
                        // to the input's underlying type, and a position past the end of the list
                        // fails in its indexer.
                        _pricingInput.UnderlyingType = ComEnumConverter.ConvertUnderlyingType(
                            parameterSpecification.ItemList[(int)parameterValue]);
                        break;
                    }

                case ParameterIdentifier.ForiegnInterestRate:
                    {
                        _pricingInput.ForeignInterestRate = parameterValue;
                        break;
                    }

                case ParameterIdentifier.BarrierType:
                    {
                        // Resolved through this class's BarrierTypeList rather than the
                        // specification's ItemList. A value of 3.0 selects DownAndOut, and any
                        // value of 4 or more fails in the array indexer.
                        _pricingInput.BarrierType = BarrierTypeList[(int)parameterValue].Value;
                        break;
                    }

                case ParameterIdentifier.BarrierValue:
                    {
                        // No check is made in this class; the value is stored as sent.
                        _pricingInput.BarrierValue = parameterValue;
                        break;
                    }

                case ParameterIdentifier.BarrierRebate:
                    {
                        _pricingInput.Rebate = parameterValue;
                        break;
                    }

                case ParameterIdentifier.IVSolverType:
                    {
                        // Same index rule as for the underlying type. The item text is looked up
                        // by name, and the solver is set on the model, not on the input.
                        _pricingModel.ImpliedVolatilitySolverType = ImpliedVolatilitySolverType.FindByName(
                            parameterSpecification.ItemList[(int)parameterValue]);
                        break;
                    }

                // Accepted and ignored, so it does not reach the throwing default.
                case ParameterIdentifier.OptionExerciseType:
                    {
                        // This parameter is not supported by this implementation.

                        break;
                    }

                default:
                    // Lookback-only identifiers such as LookbackType or HighestPrice, and any
                    // other unlisted identifier, end the call with an ArgumentException.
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
                    // Truncated to whole days, so 10.5 becomes 10, before the year fraction is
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
                    // Also truncated. Rebuilding here keeps the year fraction right when days in
                    // year arrives after days to expiration.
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
            // A double over an int gives a fraction: 10 days over 365 is about 0.0274 years, and
            // 10 over 360 is about 0.0278.
            _pricingInput.TimeToExpiration = _daysToExpiration / _daysInYear;
        }


    }
}
