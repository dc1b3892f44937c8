/*
 * Checks whether a polynomial is nonnegative on an interval by evaluating it only at the roots of
 * its derivative inside the interval and at both bounds. On a closed interval, a polynomial's
 * minimum lies at one of those points. Root finding is delegated to Polynom.FindRealRoots, and the
 * values are compared with zero using a small tolerance.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Math.NumericalMethods.Polynomials;
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using System.Collections.Generic;


namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial
{
    internal static class PolynomHelper
    {
        private const double ZERO_COMPARING_ACCURACY = 0.0000000001;
        public static bool IsPolynomialNonNegativeWithinInterval(Polynom polynomial, Interval interval)
        {
            // A constant polynomial has no derivative roots to examine, so only the sign of its
            // single coefficient matters.
            if (polynomial.Degree == 0)
            {
                return polynomial.Coefficients[0] >= 0;
            }

            IList<double> rootsOfDerivative = FindRootsWithinInterval(Polynom.Differentiate(polynomial), interval);
            // The list comes from FindRootsWithinInterval as a new List, so adding the bounds
            // changes only this local list.
            rootsOfDerivative.Add(interval.LeftBound);
            rootsOfDerivative.Add(interval.RightBound);
            foreach (double nodeOfRootsDerivative in rootsOfDerivative)
            {
                // The comparison uses ZERO_COMPARING_ACCURACY as a tolerance, so tiny negative
                // values from rounding near a touching root can still count as zero.
                if (DoubleUtility.Compare(polynomial.CalculateValue(nodeOfRootsDerivative), 0,
                        ZERO_COMPARING_ACCURACY) < 0)
                {
                    return false;
                }
            }

            return true;
        }


        public static IList<double> FindRootsWithinInterval(Polynom polynom, Interval interval)
        {
            List<double> rootsAtInterval = new List<double>();
            foreach (double root in Polynom.FindRealRoots(polynom))
            {
                // Interval.Contains decides whether a root exactly on a bound is kept. Bounds are
                // added by the caller in any case.
                if (interval.Contains(root))
                {
                    rootsAtInterval.Add(root);
                }
            }
            return rootsAtInterval;
        }

    }//static class PolynomHelper

}// namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial
