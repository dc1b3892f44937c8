/*
 * Matches numeric values against a condition whose bounds are parsed once from its text
 * parameters. The constructor reads as many bounds as the operator needs, and IsMatch converts
 * each value to double and compares it with DoubleUtility.Compare.
 */
using System;
using System.Globalization;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.VisualParametersContract.Matcher
{
    internal sealed class DoubleMatcher : MatcherBase
    {
        /// <summary>
        /// Lower bound, or the only operand of the single-value operators; it is double.MinValue
        /// when the operator takes no parameters.
        /// </summary>
        private readonly double _rangeLow;
        /// <summary>
        /// Upper bound for Between and NotBetween; it is double.MaxValue when fewer than two
        /// parameters are required.
        /// </summary>
        private readonly double _rangeHigh;

        #region overrides

        public DoubleMatcher(IConditionBase conditionBase) :
            base(conditionBase)
        {
            int requiredParametersCount = ConditionBase.GetParametersCount(Condition.Operator);
            _rangeLow = Double.MinValue;
            _rangeHigh = Double.MaxValue;
            if (requiredParametersCount >= 1)
                _rangeLow = double.Parse(Condition.Parameters[0], CultureInfo.InvariantCulture);
            if (requiredParametersCount >= 2)
                _rangeHigh = double.Parse(Condition.Parameters[1], CultureInfo.InvariantCulture);
        }

        public override bool IsMatch(object valueObject)
        {
            if (valueObject == null)
                return Condition.Operator == ConditionOperator.HasNoValue;

            var convertedValue = Convert.ToDouble(valueObject);

            switch(Condition.Operator)
            {
                case ConditionOperator.EqualsTo:
                    return DoubleUtility.Compare(convertedValue, _rangeLow) == 0;
                case ConditionOperator.GreaterThan:
                    return DoubleUtility.Compare(convertedValue, _rangeLow) > 0;
                case ConditionOperator.LessThan:
                    return DoubleUtility.Compare(convertedValue, _rangeLow) <= 0;
                case ConditionOperator.Between:
                    // The lower bound is excluded and the upper bound included: with bounds 10 and
                    // 20, the value 10 fails, while 15 and 20 match.
                    return DoubleUtility.Compare(convertedValue, _rangeLow) > 0 && DoubleUtility.Compare(convertedValue, _rangeHigh) <= 0;
                case ConditionOperator.NotBetween:
                    // This is exactly the complement of Between, so with bounds 10 and 20 the
                    // value 10 matches and 20 does not.
                    return DoubleUtility.Compare(convertedValue, _rangeLow) <= 0 || DoubleUtility.Compare(convertedValue, _rangeHigh) > 0;
                case ConditionOperator.NotEqualsTo:
                    return DoubleUtility.Compare(convertedValue, _rangeLow) != 0;
                case ConditionOperator.HasValue:
                    return true;
                case ConditionOperator.HasNoValue:
                    return false;
                default:
                    QUAREVIAUtils.Verify(false, "Not supported operator {0} is provided.", Condition.Operator);
                    return false;                
            }
        }

        #endregion
    }
}
