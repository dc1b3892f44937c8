/*
 * Models a one-parameter straight line that never goes negative on the interval. A positive _a[0]
 * puts the root at the left bound, and any other _a[0] puts it at the right bound. Value,
 * derivative and coefficients all branch on the same test, so they always describe the same line.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
    internal sealed class Degree1FormFunction1 : FormFunctionBase
    {
        private const uint PARAMETERSCOUNT = 1;

        public Degree1FormFunction1(Interval approximationInterval) : base(approximationInterval, PARAMETERSCOUNT, new[] { 1.0 })
        {
        }

        public override double CalculateValue(double x)
        {
            if (_a[0] > 0)
            {
                // Example on [-1, 1] at x = 0: _a[0] = 2 gives 2*(0+1) = 2, and _a[0] = -2 takes
                // the else branch and gives -2*(0-1) = 2.
                return _a[0] * (x - _leftBound);
            }
            else
            {
                return _a[0] * (x - _rightBound);
            }
        }

        public override double[] CalculateDerivatives(double x)
        {
            if (_a[0] > 0)
            {
                _derivatives[0] = x - _leftBound;
            }
            else
            {
                _derivatives[0] = x - _rightBound;
            }

            return _derivatives;
        }

        protected override double[] calculateCoefficients()
        {
            _coefficients[0] = _a[0];
            if (_a[0] > 0)
            {
                _coefficients[1] = _leftBound;
            }
            else
            {
                _coefficients[1] = _rightBound;
            }

            return _coefficients;
        }

        private double[] _coefficients = new double[2];
    }
}
