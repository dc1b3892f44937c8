/*
 * Evaluates the first n Chebyshev polynomials T0..T(n−1), or their derivatives, at x by three-term
 * recurrences; n = 0 gives an empty array and n = 1 gives [1].
 */
using System;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.Chebyshev
{
    internal sealed class ChebyshevBasis : IFunctionBasis
    {
        #region Implementation of the IFunctionBasis

        public double[] FillValue(double x, uint numberOfBasicFunctions)
        {
            var basisFunctionValues = new double[numberOfBasicFunctions];
            if (numberOfBasicFunctions > 0)
            {
                basisFunctionValues[0] = 1; 
            }
            if (numberOfBasicFunctions > 1)
            {
                basisFunctionValues[1] = x;
            }

            var x2 = 2 * x;
            for (int i = 2; i < basisFunctionValues.Length; ++i)
            {
                // T(i) = 2x·T(i−1) − T(i−2); at x = 0.5 the values are 1, 0.5, −0.5.
                basisFunctionValues[i] = x2 * basisFunctionValues[i - 1] - basisFunctionValues[i - 2];
            }
            return basisFunctionValues;
        }

        public double[] FillDerivative(double x, uint numberOfBasicFunctions)
        {
            var derivatives = new double[numberOfBasicFunctions];
            var values = FillValue(x, numberOfBasicFunctions);
            if (numberOfBasicFunctions > 0)
            {
                derivatives[0] = 0;
            }
            if (numberOfBasicFunctions > 1)
            {
                derivatives[1] = 1;
            }

            var x2 = 2 * x;
            for (int i = 2; i < derivatives.Length; ++i)
            {
                // Differentiating the value recurrence gives T′(i) = 2T(i−1) + 2x·T′(i−1) −
                // T′(i−2), so the values must be computed first; at x = 0.5, T′2 = 2.
                derivatives[i] = 2 * values[i - 1] + x2 * derivatives[i - 1] - derivatives[i - 2];
            }
            return derivatives;
        }
        #endregion
    }
}
