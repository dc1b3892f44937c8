/*
 * Computes _a[0]^2*(x - left + _a[1]^2)*(x - left) times the CalculateSquare of x minus the
 * helper-mapped _a[2]. This gives a quartic whose two simple roots both lie at or before the left
 * bound, with a double root placed through FormFunctionHelper, plus its gradient and root list.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
    internal sealed class Degree4FormFunction6 : FormFunctionBase
    {
        private const uint PARAMETERSCOUNT = 3;

        public Degree4FormFunction6(Interval approximationInterval) : base(approximationInterval, PARAMETERSCOUNT, new[] { 1.0, 0.1, 1.0 })
        {
            _helper = new FormFunctionHelper(approximationInterval);
        }

        public override double CalculateValue(double x)
        {
            // No leading minus is needed: both simple factors are >= 0 inside the interval, and
            // the derivative code treats the last factor as temp*temp.
            return _a[0] * _a[0] * (x - _leftBound + _a[1] * _a[1]) * (x - _leftBound) *
                                        _helper.CalculateSquare(x - _helper.InIntervalValue(_a[2]));
        }

        public override double[] CalculateDerivatives(double x)
        {
            double temp = x - _helper.InIntervalValue(_a[2]);
            double temp2 = temp * temp;
            double temp1 = 2 * _a[0] * (x - _leftBound);
            double temp3 = x - _leftBound + _a[1] * _a[1];

            _derivatives[0] = temp1 * temp3 * temp2;
            _derivatives[1] = _a[0] * temp1 * _a[1] * temp2;
            // The minus comes from differentiating x - InIntervalValue(_a[2]) in _a[2], which
            // yields -InIntervalDerivative(_a[2]).
            _derivatives[2] = -_a[0] * temp1 * temp3 * temp * _helper.InIntervalDerivative(_a[2]);

            return _derivatives;
        }

        protected override double[] calculateCoefficients()
        {
            _coefficients[0] = _a[0] * _a[0];
            _coefficients[1] = _leftBound - _a[1] * _a[1];
            _coefficients[2] = _leftBound;
            _coefficients[3] = _helper.InIntervalValue(_a[2]);
            _coefficients[4] = _helper.InIntervalValue(_a[2]);

            return _coefficients;
        }

        private double[] _coefficients = new double[5];
        private readonly FormFunctionHelper _helper;
    }
}
