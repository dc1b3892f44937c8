/*
 * Contract that fits x, y and w arrays into an approximation function of a settable Degree.
 */
using System;


namespace QUAREVIA.Framework.Math.NumericalMethodsContract.Approximation
{
    public interface IApproximation
    {
        uint Degree { get; set; }

        IApproximationFunction Perform(double[] x, double[] y, double[] w);
    }
}
