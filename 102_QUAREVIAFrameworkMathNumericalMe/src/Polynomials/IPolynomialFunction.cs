/*
 * Polynomial view of a differentiable one-variable function, exposing its coefficients and degree
 * and returning another polynomial function for a derivative of a given order.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using System;
using System.Diagnostics.CodeAnalysis;

namespace QUAREVIA.Framework.Math.NumericalMethodsContract.Polynomials
{
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface", Justification = "Issue with PCL libraries")]
    public interface IPolynomialFunction : IDifferentiableFunction1D
    {
        double[] Coefficients { get; }
        uint Degree { get; }
        IPolynomialFunction GetDerivativeFunction(uint order);
    }
}
