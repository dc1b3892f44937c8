/*
 * Computes _a[0]^2 times two squared factors, each being x minus a root mapped through
 * FormFunctionHelper from _a[1] or _a[2]. This gives a quartic with two double roots, plus its
 * gradient and a coefficient list with the leading factor followed by each double root listed
 * twice. Unlike the other quartics, none of its factors is tied to the interval bounds.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
    internal sealed class Degree4FormFunction8 : FormFunctionBase
    {
        private const uint PARAMETERSCOUNT = 3;

        public Degree4FormFunction8(Interval approximationInterval) : base(approximationInterval, PARAMETERSCOUNT, new[] { 1.0, 1.0, 1.0 })
        {
            _helper = new FormFunctionHelper(approximationInterval);
        }

        public override double CalculateValue(double x)
        {
            return _a[0] * _a[0] * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[1])) *
                                        _helper.CalculateSquare(x - _helper.InIntervalValue(_a[2]));
        }

        public override double[] CalculateDerivatives(double x)
        {
            double temp = x - _helper.InIntervalValue(_a[1]);
            double temp1 = x - _helper.InIntervalValue(_a[2]);
            double temp2 = temp * temp;
            double temp3 = temp1 * temp1;

            _derivatives[0] = 2 * _a[0] * temp2 * temp3;
            // Each root's entry follows the chain rule: the derivative of (x - r)^2 in its
            // parameter is 2*(x - r)*(-InIntervalDerivative), multiplied by _a[0]^2 and by the
            // other factor's square.
            _derivatives[1] = _a[0] * _a[0] * temp * (-2 * _helper.InIntervalDerivative(_a[1])) * temp3;
            _derivatives[2] = _a[0] * _a[0] * temp1 * (-2 * _helper.InIntervalDerivative(_a[2])) * temp2;

            return _derivatives;
        }

        protected override double[] calculateCoefficients()
        {
            _coefficients[0] = _a[0] * _a[0];
            _coefficients[1] = _helper.InIntervalValue(_a[1]);
            _coefficients[2] = _helper.InIntervalValue(_a[1]);
            _coefficients[3] = _helper.InIntervalValue(_a[2]);
            _coefficients[4] = _helper.InIntervalValue(_a[2]);

            return _coefficients;
        }

        private double[] _coefficients = new double[5];
        private readonly FormFunctionHelper _helper;
    }
}
