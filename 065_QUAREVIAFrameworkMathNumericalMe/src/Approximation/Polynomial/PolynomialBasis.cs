/*
 * Produces the monomials 1, x, x², … and their derivatives 0, 1, 2x, 3x², …. At x = 2 with four
 * functions, the values are {1, 2, 4, 8} and the derivatives are {0, 1, 4, 12}. A count of zero
 * returns an empty array.
 */
namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.Polynomial
{
    internal sealed class PolynomialBasis : IFunctionBasis
    {
        public double[] FillValue(double x, uint numberOfBasicFunctions)
        {
            double[] result = new double[numberOfBasicFunctions];

            if (numberOfBasicFunctions > 0)
            {
                result[0] = 1;
            }
            double xTrans = 1;
            for (int i = 1; i < result.Length; ++i)
            {
                // xTrans is multiplied before it is stored, so result[i] = x^i.
                xTrans *= x;
                result[i] = xTrans;
            }

            return result;
        }
        public double[] FillDerivative(double x, uint numberOfBasicFunctions)
        {
            double[] result = new double[numberOfBasicFunctions];

            if (numberOfBasicFunctions > 0)
            {
                result[0] = 0;
            }

            double xTrans = 1;
            for (int i = 1; i < result.Length; ++i)
            {
                // Here xTrans is still x^(i−1) when it is used, so the entry is i·x^(i−1), the
                // derivative of x^i.
                result[i] = i * xTrans;
                xTrans *= x;
            }

            return result;
        }
    }
}
