/*
 * Computes _a[0]^2*(x - left)*(x - right)*(x - right - _a[1]^2), a cubic whose extra root sits at
 * or right of the right bound, together with its gradient and root form. Inside the interval both
 * right-hand factors are <= 0 and (x - left) >= 0, so the product stays nonnegative.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
    internal sealed class Degree3FormFunction3 : FormFunctionBase
    {
        private const uint PARAMETERSCOUNT = 2;

        public Degree3FormFunction3(Interval approximationInterval) : base(approximationInterval, PARAMETERSCOUNT, new[] { 1.0, 0.1 })
        {
        }

        public override double CalculateValue(double x)
        {
            return _a[0] * _a[0] * (x - _leftBound) * (x - _rightBound) * (x - _rightBound - _a[1] * _a[1]);
        }

        public override double[] CalculateDerivatives(double x)
        {
            double temp = 2 * _a[0] * (x - _leftBound) * (x - _rightBound);
            _derivatives[0] = temp * (x - _rightBound - _a[1] * _a[1]);
            _derivatives[1] = -_a[0] * temp * _a[1];

            return _derivatives;
        }

        protected override double[] calculateCoefficients()
        {
            _coefficients[0] = _a[0] * _a[0];
            _coefficients[1] = _leftBound;
            _coefficients[2] = _rightBound;
            // On [-1, 1] with _a[1] = 0.5 this root is 1.25.
            _coefficients[3] = _rightBound + _a[1] * _a[1];

            return _coefficients;
        }

        private double[] _coefficients = new double[4];
    }
}
