/*
 * Computes _a[0]^2*(x - left) times the CalculateSquare of x minus _a[1] mapped through
 * FormFunctionHelper, giving a cubic with a double root, plus its gradient and root list. The
 * helper is built from the same interval the base receives, and all three methods map _a[1]
 * through it the same way.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
    internal sealed class Degree3FormFunction2 : FormFunctionBase
    {
        private const uint PARAMETERSCOUNT = 2;

        public Degree3FormFunction2(Interval approximationInterval) : base(approximationInterval, PARAMETERSCOUNT, new[] { 1.0, 0.1 })
        {
            _helper = new FormFunctionHelper(approximationInterval);
        }

        public override double CalculateValue(double x)
        {
            return _a[0] * _a[0] * (x - _leftBound) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[1]));
        }

        public override double[] CalculateDerivatives(double x)
        {
            double temp = x - _helper.InIntervalValue(_a[1]);
            double temp1 = 2 * _a[0] * (x - _leftBound) * temp;
            _derivatives[0] = temp1 * temp;
            // By the chain rule, the _a[1] derivative of the squared factor is
            // -2*temp*InIntervalDerivative(_a[1]); temp1 already carries the 2, so this code
            // treats CalculateSquare as temp*temp.
            _derivatives[1] = -_a[0] * temp1 * _helper.InIntervalDerivative(_a[1]);

            return _derivatives;
        }

        protected override double[] calculateCoefficients()
        {
            _coefficients[0] = _a[0] * _a[0];
            _coefficients[1] = _leftBound;
            _coefficients[2] = _helper.InIntervalValue(_a[1]);
            _coefficients[3] = _helper.InIntervalValue(_a[1]);

            return _coefficients;
        }

        private double[] _coefficients = new double[4];
        private readonly FormFunctionHelper _helper;
    }
}
