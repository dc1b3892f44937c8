/*
 * Contract for producing an Interval around a guess, for a target function and right-hand side.
 */
using System;

using Interval = QUAREVIA.Framework.Math.NumericalMethodsContract.Interval;

namespace QUAREVIA.Framework.Math.NumericalMethodsContract.Equation
{
    public interface IBracketingStrategy
    {
        Interval CreateBracket(IFunction1D targetFunction, double guess, double rightHandSide);
    }
}
