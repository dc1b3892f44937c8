/*
 * A function of NumberOfArgs arguments exposing its value, gradient and Hessian, the last two as
 * Mapack matrices.
 */
using Mapack;

namespace QUAREVIA.Framework.Math.NumericalMethods
{
    internal interface ITwiceDifferentiableFunction
    {
        double CalculateValue(double[] args);
        Matrix CalculateGradient(double[] args);
        Matrix CalculateHessian(double[] args);
        int NumberOfArgs
        {
            get;
        }
    }
}
