/*
 * Immutable outcome of a solve, pairing the root with a flag telling whether the accuracy target
 * was reached; both fields are set once in the constructor.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using System;

namespace QUAREVIA.Framework.Math.NumericalMethodsContract.Equation
{
    public sealed class EquationSolvingResult
    {
        public readonly double Root;
        public readonly bool IsAccuracyReached;

        public EquationSolvingResult(double root, bool isAccuracyReached)
        {
            Root = root;
            IsAccuracyReached = isAccuracyReached;
        }
    }
}
