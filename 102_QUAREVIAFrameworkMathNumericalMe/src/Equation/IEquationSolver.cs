/*
 * Solver contract for differentiable one-variable functions, starting from a guess; it inherits
 * iteration cap and accuracy settings and returns the root with an accuracy flag.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using IDifferentiableFunction1D = QUAREVIA.Framework.Math.NumericalMethodsContract.IDifferentiableFunction1D;

namespace QUAREVIA.Framework.Math.NumericalMethodsContract.Equation
{
    public interface IEquationSolver : IIterativeAlgorithm
    {
        EquationSolvingResult Solve(IDifferentiableFunction1D targetFunction, double guess);

        EquationSolvingResult Solve(IDifferentiableFunction1D targetFunction, double guess, double rightHandSide);
    }
}
