/*
 * Computes _a[0]^2*(x - right - _a[1]^2)*(x - right) times the CalculateSquare of x minus the
 * helper-mapped _a[2]. This gives a quartic whose two simple roots lie at or beyond the right
 * bound, with a double root placed through FormFunctionHelper, plus its gradient and root list.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
    internal sealed class Degree4FormFunction7 : FormFunctionBase
    {
        private const uint PARAMETERSCOUNT = 3;

        public Degree4FormFunction7(Interval approximationInterval) : base(approximationInterval, PARAMETERSCOUNT, new[] { 1.0, 0.1, 1.0 })
        {
            _helper = new FormFunctionHelper(approximationInterval);
        }

        public override double CalculateValue(double x)
        {
            // Both simple factors are <= 0 inside the interval, so their product is nonnegative
            // without a leading minus.
            return _a[0] * _a[0] * (x - _rightBound - _a[1] * _a[1]) * (x - _rightBound) *
                                        _helper.CalculateSquare(x - _helper.InIntervalValue(_a[2]));
        }

        public override double[] CalculateDerivatives(double x)
        {
            double temp = x - _helper.InIntervalValue(_a[2]);
            double temp2 = temp * temp;
            double temp1 = 2 * _a[0] * (x - _rightBound);
            double temp3 = x - _rightBound - _a[1] * _a[1];

            _derivatives[0] = temp1 * temp3 * temp2;
            _derivatives[1] = -_a[0] * temp1 * _a[1] * temp2;
            _derivatives[2] = -_a[0] * temp1 * temp3 * temp * _helper.InIntervalDerivative(_a[2]);

            return _derivatives;
        }

        protected override double[] calculateCoefficients()
        {
            _coefficients[0] = _a[0] * _a[0];
            // On [-1, 1] with _a[1] = 0.5 this root is 1.25, so x - c[1] reproduces the first
            // factor.
            _coefficients[1] = _rightBound + _a[1] * _a[1];
            _coefficients[2] = _rightBound;
            _coefficients[3] = _helper.InIntervalValue(_a[2]);
            _coefficients[4] = _helper.InIntervalValue(_a[2]);

            return _coefficients;
        }

        private double[] _coefficients = new double[5];
        private readonly FormFunctionHelper _helper;
    }
}
