/*
 * Matches a value against a boolean condition. Only the IsTrue, IsFalse, HasValue and HasNoValue
 * operators are accepted, and the constructor enforces this.
 */
using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.VisualParametersContract.Matcher
{
    internal sealed class BooleanMatcher : MatcherBase
    {
        public BooleanMatcher(IConditionBase conditionBase) :
            base(conditionBase)
        {
            QUAREVIAUtils.VerifyArgument(Condition.Operator == ConditionOperator.IsTrue || Condition.Operator == ConditionOperator.IsFalse || Condition.Operator == ConditionOperator.HasValue || Condition.Operator == ConditionOperator.HasNoValue, "Not supported operator value is provided.");
        }

        #region IMatcher Members

        public override bool IsMatch(object valueObject)
        {
            if (valueObject == null)
            {
                // A missing value matches only HasNoValue; IsTrue and IsFalse both fail on null.
                return Condition.Operator == ConditionOperator.HasNoValue;
            }

            // Convert.ToBoolean accepts bools, numbers and the strings "True" or "False"; other
            // strings throw FormatException.
            var convertedValue = Convert.ToBoolean(valueObject);
            switch (Condition.Operator)
            {
                case ConditionOperator.IsTrue:
                    return convertedValue;
                case ConditionOperator.IsFalse:
                    return !convertedValue;
                // Any non-null value counts as having a value, whatever it converts to.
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
