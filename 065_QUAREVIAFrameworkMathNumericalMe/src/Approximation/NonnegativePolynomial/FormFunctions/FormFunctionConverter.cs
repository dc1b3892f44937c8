/*
 * Expands [leading factor, r1, r2, …] into c0·(x−r1)(x−r2)… by repeated Polynom.Multiply. For
 * example, [2, 1, 3] becomes 2x² − 8x + 6, and a single entry yields a constant.
 */
using QUAREVIA.Framework.Math.NumericalMethods.Polynomials;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
    internal static class FormFunctionConverter
    {
        public static Polynom ToPolynom(double[] parametersOfFormFunction)
        {
            Polynom p = new Polynom(new[] { parametersOfFormFunction[0] });
            var tmpPolynom = new[] { 0d, 1d };
            for (int i = 1; i < parametersOfFormFunction.Length; i++)
            {
                tmpPolynom[0] = -parametersOfFormFunction[i];
                p = Polynom.Multiply(p, new Polynom(tmpPolynom));
            }
            return p;
        }
    }
}
