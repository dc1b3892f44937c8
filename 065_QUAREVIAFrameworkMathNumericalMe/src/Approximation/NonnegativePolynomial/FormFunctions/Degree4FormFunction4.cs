/*
 * Computes -_a[0]^2*(x - left)*(x - right - _a[1]^2) times the CalculateSquare of x minus the
 * helper-mapped _a[2]. This gives a quartic with one root at the left bound, one at or beyond the
 * right bound, and a double root placed through FormFunctionHelper, along with its gradient and
 * root list.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
    internal sealed class Degree4FormFunction4 : FormFunctionBase
    {
        private const uint PARAMETERSCOUNT = 3;

        public Degree4FormFunction4(Interval approximationInterval) : base(approximationInterval, PARAMETERSCOUNT, new[] { 1.0, 0.1, 1.0 })
        {
            _helper = new FormFunctionHelper(approximationInterval);
        }

        public override double CalculateValue(double x)
        {
            // Inside the interval (x - left) >= 0 and (x - right - _a[1]^2) <= 0, so the leading
            // minus makes the product nonnegative.
            return -_a[0] * _a[0] * (x - _leftBound) * (x - _rightBound - _a[1] * _a[1]) *
                                        _helper.CalculateSquare(x - _helper.InIntervalValue(_a[2]));
        }

        public override double[] CalculateDerivatives(double x)
        {
            double temp = x - _helper.InIntervalValue(_a[2]);
            double temp2 = temp * temp;
            double temp1 = 2 * _a[0] * (x - _leftBound);
            double temp3 = x - _rightBound - _a[1] * _a[1];
            _derivatives[0] = -temp1 * temp3 * temp2;
            _derivatives[1] = _a[0] * temp1 * _a[1] * temp2;
            // temp2 stands in for the squared factor, so this code treats CalculateSquare as
            // temp*temp; the _a[2] entry applies the chain rule through InIntervalDerivative, and
            // its two minus signs cancel.
            _derivatives[2] = _a[0] * temp1 * temp3 * temp * _helper.InIntervalDerivative(_a[2]);

            return _derivatives;
        }

        protected override double[] calculateCoefficients()
        {
            _coefficients[0] = -_a[0] * _a[0];
            _coefficients[1] = _leftBound;
            _coefficients[2] = _rightBound + _a[1] * _a[1];
            _coefficients[3] = _helper.InIntervalValue(_a[2]);
            _coefficients[4] = _helper.InIntervalValue(_a[2]);

            return _coefficients;
        }

        private double[] _coefficients = new double[5];
        private readonly FormFunctionHelper _helper;
    }
}
