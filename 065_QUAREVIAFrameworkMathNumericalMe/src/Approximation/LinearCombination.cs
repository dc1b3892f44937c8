/*
 * Represents a function as a weighted sum of basis functions. Both the value and the derivative
 * ask the basis for as many entries as there are coefficients and sum each entry times its
 * coefficient. For example, coefficients {2, 3} on a polynomial basis at x = 4 give the value 2·1
 * + 3·4 = 14 and the derivative 2·0 + 3·1 = 3.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;
using System;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation
{
    internal sealed class LinearCombination : IDifferentiableFunction1D
    {
        public LinearCombination(IFunctionBasis basis, double[] coefs)
        {
            _basis = basis;
            _coefs = coefs;
        }

        public IFunctionBasis Basis => _basis;
        public double[] Coefficients => _coefs;

        public double CalculateValue(double x)
        {
            double sum = 0;
            double[] basisValue = _basis.FillValue(x, quantityOfBasisFunctions);
            for (int i = 0; i < basisValue.Length; ++i)
            {
                sum += _coefs[i] * basisValue[i];
            }
            return sum;
        }

        public double CalculateDerivative(double x)
        {
            double sum = 0;
            double[] basisDerivative = _basis.FillDerivative(x, quantityOfBasisFunctions);
            for (int i = 0; i < basisDerivative.Length; ++i)
            {
                sum += _coefs[i] * basisDerivative[i];
            }
            return sum;
        }

        /// <summary>
        /// The number of requested basis functions equals the coefficient count, so each array the
        /// basis returns is indexed in step with _coefs.
        /// </summary>
        private uint quantityOfBasisFunctions => (uint)_coefs.Length;

        private IFunctionBasis _basis;
        private double[] _coefs;

    }// class LinearCombination

}// namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation
