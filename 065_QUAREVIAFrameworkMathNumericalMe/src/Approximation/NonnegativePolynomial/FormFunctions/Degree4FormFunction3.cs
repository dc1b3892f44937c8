/*
 * Computes -_a[0]^2*(x - left)*(x - right)*(x - right - _a[1]^2)*(x - right - _a[2]^2), a quartic
 * with both extra roots at or right of the right bound, plus its gradient and root form. Inside
 * the interval three factors are <= 0 and (x - left) >= 0, so the leading minus leaves a
 * nonnegative value.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
    internal sealed class Degree4FormFunction3 : FormFunctionBase
    {
        private const uint PARAMETERSCOUNT = 3;

        public Degree4FormFunction3(Interval approximationInterval) : base(approximationInterval, PARAMETERSCOUNT, new[] { 1.0, 0.1, 0.1 })
        {
        }

        public override double CalculateValue(double x)
        {
            return -_a[0] * _a[0] * (x - _leftBound) * (x - _rightBound) * (x - _rightBound - _a[1] * _a[1]) *
                                        (x - _rightBound - _a[2] * _a[2]);
        }

        public override double[] CalculateDerivatives(double x)
        {
            double temp = 2 * _a[0] * (x - _leftBound) * (x - _rightBound);
            double temp1 = x - _rightBound - _a[1] * _a[1];
            double temp2 = x - _rightBound - _a[2] * _a[2];

            _derivatives[0] = -temp * temp1 * temp2;
            // Differentiating -_a[i]^2 inside its factor cancels the leading minus, so both the
            // _a[1] and _a[2] entries come out positive.
            _derivatives[1] = _a[0] * temp * _a[1] * temp2;
            _derivatives[2] = _a[0] * temp * temp1 * _a[2];

            return _derivatives;
        }

        protected override double[] calculateCoefficients()
        {
            _coefficients[0] = -_a[0] * _a[0];
            _coefficients[1] = _leftBound;
            _coefficients[2] = _rightBound;
            _coefficients[3] = _rightBound + _a[1] * _a[1];
            // On [-1, 1] with _a[1] = 0.5 and _a[2] = 1 the extra roots are 1.25 and 2.
            _coefficients[4] = _rightBound + _a[2] * _a[2];

            return _coefficients;
        }

        private double[] _coefficients = new double[5];
    }
}
