/*
 * Adapts DoubleUtility.Compare to IComparer<double>, so sorts and searches order doubles by that
 * same comparison.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Math.NumericalMethods
{
	internal class DoubleComparer : IComparer<double>
	{
		public int Compare(double firstValue, double secondValue)
		{
			return DoubleUtility.Compare(firstValue, secondValue);
		}
	}
}
