/*
 * Immutable interval whose constructor requires the right bound strictly above the left, with a
 * containment test that includes both ends.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace QUAREVIA.Framework.Math.NumericalMethodsContract
{
    public sealed class Interval
    {
        public readonly double LeftBound;
        public readonly double RightBound;

        public Interval(double leftBound, double rightBound)
        {
            // The condition is strict, so equal bounds such as (2, 2) do not pass and a valid
            // Interval has positive width.
            Framework.Core.Utility.QUAREVIAUtils.VerifyArgument(rightBound > leftBound, "rightBound should be greater than leftBound.");

            LeftBound = leftBound;
            RightBound = rightBound;
        }

        public bool Contains(double point) 
        {
            // Infinite points are never inside, even when a bound is itself infinite; NaN also
            // ends up false because both comparisons below fail.
            if (Double.IsInfinity(point))
            {
                return false;
            }
            return LeftBound <= point && point <= RightBound; 
        }
    }
}
