/*
 * Computes the three-parameter quartic _a[0]^2*(x - left)*(x - right)*(x - left + _a[1]^2)*(x -
 * right - _a[2]^2), along with its gradient and its root form. The two extra roots sit at or
 * outside opposite bounds, so inside the interval two factors are <= 0 and two are >= 0, and no
 * leading minus is needed.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
    internal sealed class Degree4FormFunction1 : FormFunctionBase
    {
        private const uint PARAMETERSCOUNT = 3;

        public Degree4FormFunction1(Interval approximationInterval) : base(approximationInterval, PARAMETERSCOUNT, new[] { 1.0, 0.1, 0.1 })
        {
        }

        public override double CalculateValue(double x)
        {
            return _a[0] * _a[0] * (x - _leftBound) * (x - _rightBound) * (x - _leftBound + _a[1] * _a[1]) *
                                        (x - _rightBound - _a[2] * _a[2]);
        }

        public override double[] CalculateDerivatives(double x)
        {
            double temp = 2 * _a[0] * (x - _leftBound) * (x - _rightBound);
            double temp1 = x - _leftBound + _a[1] * _a[1];
            double temp2 = x - _rightBound - _a[2] * _a[2];

            _derivatives[0] = temp * temp1 * temp2;
            _derivatives[1] = _a[0] * temp * _a[1] * temp2;
            _derivatives[2] = -_a[0] * temp * temp1 * _a[2];

            return _derivatives;
        }

        protected override double[] calculateCoefficients()
        {
            _coefficients[0] = _a[0] * _a[0];
            _coefficients[1] = _leftBound;
            _coefficients[2] = _rightBound;
            _coefficients[3] = _leftBound - _a[1] * _a[1];
            // On [-1, 1] with _a[1] = _a[2] = 0.5 the extra roots are -1.25 and 1.25; at x = 0
            // with _a[0] = 1 the value is 1*(-1)*1.25*(-1.25) = 1.5625.
            _coefficients[4] = _rightBound + _a[2] * _a[2];

            return _coefficients;
        }

        private double[] _coefficients = new double[5];
    }
}
