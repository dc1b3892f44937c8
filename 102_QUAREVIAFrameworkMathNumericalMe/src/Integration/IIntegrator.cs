/*
 * Contract for numerically integrating a one-variable function between two bounds, returning one
 * double; the integrand is a FunctionMethod1D delegate rather than an IFunction1D.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using FunctionMethod1D = QUAREVIA.Framework.Math.NumericalMethodsContract.FunctionMethod1D;

namespace QUAREVIA.Framework.Math.NumericalMethodsContract.Integration
{
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface", Justification = "Issue with PCL libraries")]
    public interface IIntegrator
    {
        double Integrate(FunctionMethod1D integrand, double lowerBound, double upperBound);
    }
}
