/*
 * Evaluates the basis 1, 1/x, 1/x², …, 1/x^(n−1) and its derivatives; x = 0 yields infinite
 * entries beyond the first.
 */
using System;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.Hyperbolic
{
    internal sealed class HyperbolicBasis : IFunctionBasis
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
            for (int i = 1; i < basisFunctionValues.Length; ++i)
            {
                powx *= x;
                // powx holds x^i here, so at x = 2 the values are 1, 0.5, 0.25.
                basisFunctionValues[i] = 1 / powx;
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

            // Starting from x makes powx equal x^(i+1) inside the loop, giving −i/x^(i+1); at x =
            // 2 that is 0, −0.25, −0.25.
            double powx = x;
            for (int i = 1; i < derivatives.Length; ++i)
            {
                powx *= x;
                derivatives[i] = -i * 1 / powx;
            }
            return derivatives;
        }
        #endregion
    }
}
