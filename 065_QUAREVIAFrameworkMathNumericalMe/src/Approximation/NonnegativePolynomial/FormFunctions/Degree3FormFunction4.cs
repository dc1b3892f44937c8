/*
 * Computes -_a[0]^2*(x - right) times the CalculateSquare of x minus the helper-mapped _a[1],
 * giving a cubic with a double root placed through FormFunctionHelper, plus its gradient and root
 * list. (x - right) <= 0 inside the interval, so the leading minus keeps the value nonnegative
 * there.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
    internal sealed class Degree3FormFunction4 : FormFunctionBase
    {
        private const uint PARAMETERSCOUNT = 2;

        public Degree3FormFunction4(Interval approximationInterval) : base(approximationInterval, PARAMETERSCOUNT, new[] { 1.0, 0.1 })
        {
            _helper = new FormFunctionHelper(approximationInterval);
        }

        public override double CalculateValue(double x)
        {
            return -_a[0] * _a[0] * (x - _rightBound) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[1]));
        }

        public override double[] CalculateDerivatives(double x)
        {
            double temp = x - _helper.InIntervalValue(_a[1]);
            double temp1 = 2 * _a[0] * (x - _rightBound) * temp;

            _derivatives[0] = -temp1 * temp;
            // Differentiating the squared factor in _a[1] adds a second minus that cancels the
            // value's minus, which is why this entry is positive.
            _derivatives[1] = _a[0] * temp1 * _helper.InIntervalDerivative(_a[1]);

            return _derivatives;
        }

        protected override double[] calculateCoefficients()
        {
            _coefficients[0] = -_a[0] * _a[0];
            _coefficients[1] = _rightBound;
            _coefficients[2] = _helper.InIntervalValue(_a[1]);
            // The double root is listed twice to match the squared factor.
            _coefficients[3] = _helper.InIntervalValue(_a[1]);

            return _coefficients;
        }

        private double[] _coefficients = new double[4];
        private readonly FormFunctionHelper _helper;
    }
}
