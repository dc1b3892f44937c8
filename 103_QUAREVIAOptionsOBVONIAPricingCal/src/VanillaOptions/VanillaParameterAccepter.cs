/*
 * Collects COM inputs into one VanillaPricingInput and routes them. Market inputs arrive through
 * SetInputValue and model parameters through SetParameterValue. In SetParameterValue, four
 * identifiers are stored on the input and the rest are passed to the configurator. Time to
 * expiration is never set directly: it is recomputed from the stored days to expiry and days in
 * year whenever either changes, so those two can arrive in any order.
 */
using System;
using QUAREVIA.Options.Service.PricingCalculators.VanillaOptions;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators.VanillaOptions
{
    internal sealed class VanillaParameterAccepter : IModelParameterAccepter<VanillaPricingInput>
    {
        /// <summary>
        /// Starts at 0 with 365 days in the year. If days in year arrives first, TimeToExpiration
        /// becomes 0 until days to expiry is set.
        /// </summary>
        private double _daysToExpiration = 0;
        private int _daysInYear = 365;
        private readonly VanillaPricingInput _pricingInput;
        private readonly IModelConfigurator<VanillaPricingInput> _modelConfigurator;

        #region IModelParameterAccepter<VanillaPricingInput> Members

        /// <summary>
        /// Defaults verifyPositivePrice to true for every wrapper except Bachelier.
        /// </summary>
        public VanillaParameterAccepter(IModelConfigurator<VanillaPricingInput> modelConfigurator)
            : this(modelConfigurator, true)
        {}

        public VanillaParameterAccepter(IModelConfigurator<VanillaPricingInput> modelConfigurator, bool verifyPositivePrice)
        {
            // One input object per accepter; every setter changes it in place, so values persist
            // across calls until overwritten.
            _pricingInput = new VanillaPricingInput(verifyPositivePrice);
            _modelConfigurator = modelConfigurator;
        }

        public VanillaPricingInput PricingInputData
        {
            get { return _pricingInput; }
        }

        public Service.PricingCalculators.IPricingModel<VanillaPricingInput> PricingModel
        {
            get { return _modelConfigurator.PricingModel; }
        }

        /// <summary>
        /// For list parameters, the value is an item index truncated to int, and the item's text is
        /// converted to the matching enum.
        /// </summary>
        public void SetParameterValue(ParameterSpecification parameterSpecification, double parameterValue)
        {
            switch (parameterSpecification.Identifier)
            {
                case ParameterIdentifier.Dividends:
                    _pricingInput.DividendYield = parameterValue;
                    break;
                case ParameterIdentifier.UnderlyingType:
                    _pricingInput.UnderlyingType = ComEnumConverter.ConvertUnderlyingType(parameterSpecification.ItemList[(int)parameterValue]);
                    break;
                case ParameterIdentifier.OptionExerciseType:
                    _pricingInput.ExerciseType = ComEnumConverter.ConvertOptionStyle(parameterSpecification.ItemList[(int)parameterValue]);
                    break;
                case ParameterIdentifier.ForiegnInterestRate:
                    _pricingInput.ForeignInterestRate = parameterValue;
                    break;
                default:
                    // Any other identifier, such as solver type or iteration count, goes to the
                    // configurator, which decides whether it is supported.
                    _modelConfigurator.ApplyConfiguration(parameterSpecification, parameterValue);
                    break;
            }
        }

        public void SetInputValue(QUAREVIAOptionsModelInterfaces.eOptionModelInputType inputType, double inputValue)
        {
            switch (inputType)
            {
                case QUAREVIAOptionsModelInterfaces.eOptionModelInputType.INPUT_TYPE_IS_CALL:
                    _pricingInput.OptionType = ComEnumConverter.ConvertToOptionType(inputValue);
                    break;
                case QUAREVIAOptionsModelInterfaces.eOptionModelInputType.INPUT_TYPE_STRIKE_PRICE:
                    _pricingInput.Strike = inputValue;
                    break;
                case QUAREVIAOptionsModelInterfaces.eOptionModelInputType.INPUT_TYPE_UNDER_PRICE:
                    _pricingInput.UnderlyingPrice = inputValue;
                    break;
                case QUAREVIAOptionsModelInterfaces.eOptionModelInputType.INPUT_TYPE_DAYS_TO_EXP:
                    _daysToExpiration = inputValue;
                    // Recomputed here and for days in year, so whichever of the two arrives last
                    // gives the final value.
                    updateTimeToExpiration();
                    break;
                case QUAREVIAOptionsModelInterfaces.eOptionModelInputType.INPUT_TYPE_INTEREST_RATE:
                    _pricingInput.InterestRate = inputValue;
                    break;
                case QUAREVIAOptionsModelInterfaces.eOptionModelInputType.INPUT_TYPE_VOLATILITY:
                    _pricingInput.Volatility = inputValue;
                    break;
                case QUAREVIAOptionsModelInterfaces.eOptionModelInputType.INPUT_TYPE_DAYS_IN_YEAR:
                    // Truncated to int, so 365.25 becomes 365. A zero here makes the double
                    // division give infinity, or NaN if days to expiry is also zero.
                    _daysInYear = (int)inputValue;
                    updateTimeToExpiration();
                    break;
                default:
                    // Unknown input types throw, naming inputType as the bad argument.
                    throw new ArgumentException(string.Format("Specified input type ({0}) isn't supported.", inputType), "inputType");
            }
        }

        #endregion

        /// <summary>
        /// A double divided by an int is computed in double: 91 days over 365 gives about 0.2493
        /// years, and over 360 about 0.2528.
        /// </summary>
        private void updateTimeToExpiration()
        {
            _pricingInput.TimeToExpiration = _daysToExpiration/_daysInYear;
        }
    }
}
