/*
 * Narrows an approximation function to one that can also hand back its fit as a polynomial
 * function, giving access to coefficients, degree and derivatives.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using QUAREVIA.Framework.Math.NumericalMethodsContract.Polynomials;

namespace QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation
{
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface", Justification = "Issue with PCL libraries")]
    public interface IPolynomialApproximationFunction : IApproximationFunction
    {
        IPolynomialFunction GetPolynomial();
    }
}
