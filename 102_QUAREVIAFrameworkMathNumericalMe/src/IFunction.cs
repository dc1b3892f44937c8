/*
 * Defines one-variable function shapes: a delegate, a value-only interface, and one that adds a
 * derivative.
 */
using System;
namespace QUAREVIA.Framework.Math.NumericalMethodsContract
{
    public delegate double FunctionMethod1D(double x);

    public interface IFunction1D
    {
        double CalculateValue(double x);
    }

    public interface IDifferentiableFunction1D : IFunction1D
    {
        double CalculateDerivative(double x);
    }
}
