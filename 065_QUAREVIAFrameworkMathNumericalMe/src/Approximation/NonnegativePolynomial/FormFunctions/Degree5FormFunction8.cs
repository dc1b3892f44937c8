/*
 * Defines the degree-5 form −a0²·(x−L)(x−R−a1²)(x−L+a2²)·(x−c)² on [L, R], with c =
 * InIntervalValue(a3) a double root inside the interval. The roots sit at L, a1² right of R and
 * a2² left of L. On [L, R] the first and third factors are therefore ≥ 0 and the second ≤ 0, which
 * makes the whole product nonnegative.
 */
using QUAREVIA.Framework.Math.NumericalMethods.Polynomials;
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
    internal sealed class Degree5FormFunction8 : FormFunctionBase
    {
        private const uint PARAMETERSCOUNT = 4;

        private readonly FormFunctionHelper _helper;
        /// <summary>
        /// Reused on every ConvertToPolynom call and holds the leading factor followed by the five
        /// roots.
        /// </summary>
        private double[] _coefficients = new double[6];

        #region Implementation of the IFormFunction
        public Degree5FormFunction8(Interval approximationInterval):
            base(approximationInterval, PARAMETERSCOUNT, new[] {1d, 0.1, 0.1, 1 })
        {
            _helper = new FormFunctionHelper(approximationInterval);
        }

        public override double CalculateValue(double x)
        {
            return -_a[0] * _a[0] * (x - _leftBound) * (x - _rightBound - _a[1] * _a[1]) *
                (x - _leftBound + _a[2] * _a[2]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
        }

        public override double[] CalculateDerivatives(double x)
        {
            _derivatives[0] = -2 * _a[0] * (x - _leftBound) * (x - _rightBound - _a[1] * _a[1]) *
                (x - _leftBound + _a[2] * _a[2]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));

            _derivatives[1] = _a[0] * _a[0] * (x - _leftBound) * (2 * _a[1]) *
                (x - _leftBound + _a[2] * _a[2]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));

            // a2² enters with a plus sign, so unlike the a1 entry this one keeps the leading
            // minus.
            _derivatives[2] = -_a[0] * _a[0] * (x - _leftBound) * (x - _rightBound - _a[1] * _a[1]) *
                (2 * _a[2]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));

            // The chain rule on (x−c)² yields −2(x−c)·dc/da3, which cancels the leading minus.
            _derivatives[3] = _a[0] * _a[0] * (x - _leftBound) * (x - _rightBound - _a[1] * _a[1]) *
                (x - _leftBound + _a[2] * _a[2]) * (x - _helper.InIntervalValue(_a[3])) * 2 *
                _helper.InIntervalDerivative(_a[3]);

            return _derivatives;
        }
        #endregion

        #region Implementation of the FormFunctionBase
        protected override double[] calculateCoefficients()
        {
            _coefficients[0] = -_a[0] * _a[0];
            _coefficients[1] = _leftBound;
            _coefficients[2] = _rightBound + _a[1] * _a[1];
            // The root of (x−L+a2²) is L−a2², e.g. L−0.01 for the starting a2 = 0.1.
            _coefficients[3] = _leftBound - _a[2] * _a[2];
            _coefficients[4] = _helper.InIntervalValue(_a[3]);
            _coefficients[5] = _helper.InIntervalValue(_a[3]);
            return _coefficients;
        }
        #endregion
    }
}
