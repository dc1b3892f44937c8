/*
 * Contract for a differentiable one-variable function built from coefficients plus a shift and a
 * scale, which SetData replaces together; CalculateApproximationError measures the function
 * against x, y and w sample arrays.
 */
using System;

using System.Diagnostics.CodeAnalysis;

namespace QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation
{
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface", Justification = "Will be moved to PCL library")]
    public interface IApproximationFunction : IDifferentiableFunction1D
    {
        double[] Coefs { get; }

        double Shift { get; }

        double Scale { get; }

        uint Degree { get; }

        void SetData(double[] coefs, double shift, double scale);

        double CalculateApproximationError(double[] x, double[] y, double[] w);
    }
}
