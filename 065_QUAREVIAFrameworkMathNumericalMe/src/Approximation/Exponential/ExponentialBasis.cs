/*
 * Evaluates the basis 1, e^x, e^(2x), …, e^((n−1)x) and its x-derivatives, calling Exp(x) once and
 * then multiplying repeatedly.
 */
using System;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.Exponential
{
    internal sealed class ExponentialBasis : IFunctionBasis
    {
        #region Implementation of the IFunctionBasis
        public double[] FillValue(double x, uint numberOfBasicFunctions)
        {
            double[] basisFunctionValues = new double[numberOfBasicFunctions];
            if (numberOfBasicFunctions > 0)
            {
                basisFunctionValues[0] = 1;
            }

            double powx = 1;
            double ex = System.Math.Exp(x);
            for (int i = 1; i < basisFunctionValues.Length; ++i)
            {
                // Each step multiplies by e^x, so entry i is e^(ix); at x = 0 all entries are 1,
                // and large x overflows to infinity.
                powx *= ex;
                basisFunctionValues[i] = powx;
            }

            return basisFunctionValues;
        }

        public double[] FillDerivative(double x, uint numberOfBasicFunctions)
        {
            double[] derivatives = new double[numberOfBasicFunctions];
            if (numberOfBasicFunctions > 0)
            {
                derivatives[0] = 0;
            }

            double powx = 1;
            double ex = System.Math.Exp(x);
            for (int i = 1; i < derivatives.Length; ++i)
            {
                powx *= ex;
                // d/dx e^(ix) = i·e^(ix); at x = 0 the derivatives are 0, 1, 2, ….
                derivatives[i] = i * powx;
            }
            return derivatives;
        }
        #endregion
    }
}
