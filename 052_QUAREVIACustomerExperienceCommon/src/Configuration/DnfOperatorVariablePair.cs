/*
 * Pairs a DNF operator with a variable name as public fields; two pairs are equal when both
 * operator and variable match, and the hash is a constant.
 */
using System;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	[Serializable]
	public class DnfOperatorVariablePair
	{
		public DnfOperator Operator;
		public string Variable;

		public DnfOperatorVariablePair()
		{ }

		public DnfOperatorVariablePair(DnfOperator @operator, string variable)
		{
			Operator = @operator;
			Variable = variable;
		}

		public override bool Equals(object obj)
		{
			DnfOperatorVariablePair that = obj as DnfOperatorVariablePair;
			if (that == null)
			{
				return false;
			}
			return Operator == that.Operator && Variable == that.Variable;
		}

		public override int GetHashCode()
		{
			return 11;
		}
	}
}
