/*
 * Matches values against a text condition without regard to case. Each value's ToString text is
 * compared with the trimmed, lowercased first parameter.
 */
using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.VisualParametersContract.Matcher
{
	internal sealed class StringMatcher : MatcherBase
	{
		#region overrides

		public StringMatcher(IConditionBase conditionBase) :
			base(conditionBase)
		{
			// Reads the first parameter for every operator except HasValue and HasNoValue.
			_conditionValue = (Condition.Operator == ConditionOperator.HasValue || Condition.Operator == ConditionOperator.HasNoValue)
				? String.Empty
				: StringUtil.Trim(Condition.Parameters[0]).ToLower();
		}

		public override bool IsMatch(object valueObject)
		{
			// A null value becomes the empty string, so HasNoValue matches it and HasValue does
			// not.
			var convertedValue = valueObject == null ? String.Empty : valueObject.ToString().ToLower();

			switch (Condition.Operator)
			{
				case ConditionOperator.EqualsTo:
				case ConditionOperator.NotEqualsTo:
				case ConditionOperator.Contains:
				case ConditionOperator.NotContains:
					// An empty condition text makes all four comparing operators fail, including
					// NotEqualsTo and NotContains.
					if (String.IsNullOrEmpty(_conditionValue))
						return false;
					break;
				default:
					break;
			}
			switch (Condition.Operator)
			{
				case ConditionOperator.EqualsTo:
					return String.Compare(convertedValue, _conditionValue, StringComparison.OrdinalIgnoreCase) == 0;
				case ConditionOperator.NotEqualsTo:
					return String.Compare(convertedValue, _conditionValue, StringComparison.OrdinalIgnoreCase) != 0;
				case ConditionOperator.Contains:
					// Both sides are already lowercase, so this Contains behaves
					// case-insensitively: for condition "abc", the value "XABCY" matches.
					return convertedValue.Contains(_conditionValue);
				case ConditionOperator.NotContains:
					return !convertedValue.Contains(_conditionValue);
				case ConditionOperator.HasValue:
					return !String.IsNullOrEmpty(convertedValue);
				case ConditionOperator.HasNoValue:
					return String.IsNullOrEmpty(convertedValue);
				default:
					QUAREVIAUtils.Verify(false, "Not supported operator {0} is provided.", Condition.Operator);
					return false;
			}
		}

		#endregion

		private readonly string _conditionValue;
	}
}
