/*
 * Computes the two-parameter cubic -_a[0]^2*(x - left)*(x - right)*(x - left + _a[1]^2), its
 * gradient in both parameters and its leading-factor-then-roots form. Because both parameters
 * appear squared, they can take any sign while the third root stays at or left of the left bound.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
    internal sealed class Degree3FormFunction1 : FormFunctionBase
    {
        private const uint PARAMETERSCOUNT = 2;

        public Degree3FormFunction1(Interval approximationInterval) : base(approximationInterval, PARAMETERSCOUNT, new[] { 1.0, 0.1 })
        {
        }

        public override double CalculateValue(double x)
        {
            return -_a[0] * _a[0] * (x - _leftBound) * (x - _rightBound) * (x - _leftBound + _a[1] * _a[1]);
        }

        public override double[] CalculateDerivatives(double x)
        {
            double temp = 2 * _a[0] * (x - _leftBound) * (x - _rightBound);
            _derivatives[0] = -temp * (x - _leftBound + _a[1] * _a[1]);
            _derivatives[1] = -_a[0] * temp * _a[1];
            return _derivatives;
        }

        protected override double[] calculateCoefficients()
        {
            _coefficients[0] = -_a[0] * _a[0];
            _coefficients[1] = _leftBound;
            _coefficients[2] = _rightBound;
            // The third root is left - _a[1]^2, so x - c[3] reproduces the last factor; on [-1, 1]
            // with _a[0] = 1, _a[1] = 0.5 and x = 0 the value is 1.25.
            _coefficients[3] = _leftBound - _a[1] * _a[1];

            return _coefficients;
        }

        private double[] _coefficients = new double[4];
    }
}
