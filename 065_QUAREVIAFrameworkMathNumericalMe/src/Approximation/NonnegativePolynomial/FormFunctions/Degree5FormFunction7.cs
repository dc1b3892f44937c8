/*
 * Defines the degree-5 form −a0²·(x−R)(x−R−a1²)(x−R−a2²)·(x−c)² on the approximation interval [L,
 * R], where c = InIntervalValue(a3) is a double root kept inside the interval. All three simple
 * roots sit at or right of R, so on [L, R] each linear factor is ≤ 0, and with −a0² the value
 * never goes negative. The parameters loaded by AcceptParameters drive the value, the derivatives
 * and the coefficients alike.
 */
using QUAREVIA.Framework.Math.NumericalMethods.Polynomials;
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
    internal sealed class Degree5FormFunction7: FormFunctionBase
    {
        private const uint PARAMETERSCOUNT = 4;

        private readonly FormFunctionHelper _helper;
        private double[] _coefficients = new double[6];

        #region Implementation of the IFormFunction
        /// <summary>
        /// The starting guess {1, 0.1, 0.1, 1} puts two roots 0.01 past R and c at the midpoint,
        /// e.g. 3 for [2, 4].
        /// </summary>
        public Degree5FormFunction7(Interval approximationInterval):
            base(approximationInterval, PARAMETERSCOUNT, new[] {1d, 0.1, 0.1, 1 })
        {
            _helper = new FormFunctionHelper(approximationInterval);
        }

        public override double CalculateValue(double x)
        {
            return -_a[0] * _a[0] * (x - _rightBound) * (x - _rightBound - _a[1] * _a[1]) * 
                (x - _rightBound - _a[2] * _a[2]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));
        }

        public override double[] CalculateDerivatives(double x)
        {
            // Entries are partial derivatives in a0..a3, not in x. They fill the shared
            // _derivatives buffer, which the next call overwrites.
            _derivatives[0] = -2 * _a[0] * (x - _rightBound) * 
                (x - _rightBound - _a[1] * _a[1]) * (x - _rightBound - _a[2] * _a[2]) * 
                _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));

            _derivatives[1] = _a[0] * _a[0] * (x - _rightBound) * (2 * _a[1]) *
                (x - _rightBound - _a[2] * _a[2]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));

            _derivatives[2] = _a[0] * _a[0] * (x - _rightBound) *
                (x - _rightBound - _a[1] * _a[1]) * (2 * _a[2]) * _helper.CalculateSquare(x - _helper.InIntervalValue(_a[3]));

            _derivatives[3] = _a[0] * _a[0] * (x - _rightBound) *
                (x - _rightBound - _a[1] * _a[1]) * (x - _rightBound - _a[2] * _a[2]) *
                (x - _helper.InIntervalValue(_a[3])) * 2 * _helper.InIntervalDerivative(_a[3]);

            return _derivatives;
        }
        #endregion

        #region Implementation of the FormFunctionBase
        protected override double[] calculateCoefficients()
        {
            // Slot 0 is the leading factor and slots 1–5 are the roots; c appears twice because it
            // is a double root.
            _coefficients[0] = -_a[0] * _a[0];
            _coefficients[1] = _rightBound;
            _coefficients[2] = _rightBound + _a[1] * _a[1];
            _coefficients[3] = _rightBound + _a[2] * _a[2];
            _coefficients[4] = _helper.InIntervalValue(_a[3]);
            _coefficients[5] = _helper.InIntervalValue(_a[3]);
            return _coefficients;
        }
        #endregion
    }
}
