/*
 * Computes -_a[0]^2*(x - left)*(x - right), a downward parabola with roots at both bounds, along
 * with its derivative in _a[0] and its leading-factor-then-roots coefficient form.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
    internal sealed class Degree2FormFunction1 : FormFunctionBase
    {
        private const uint PARAMETERSCOUNT = 1;

        public Degree2FormFunction1(Interval approximationInterval) : base(approximationInterval, PARAMETERSCOUNT, new[] { 1.0 })
        {
        }

        public override double CalculateValue(double x)
        {
            // Inside the interval (x - left) >= 0 and (x - right) <= 0, so the leading minus keeps
            // the value nonnegative; on [-1, 1] with _a[0] = 1, x = 0 gives 1.
            return -_a[0] * _a[0] * (x - _leftBound) * (x - _rightBound);
        }

        public override double[] CalculateDerivatives(double x)
        {
            _derivatives[0] = -2 * _a[0] * (x - _leftBound) * (x - _rightBound);

            return _derivatives;
        }

        protected override double[] calculateCoefficients()
        {
            _coefficients[0] = -_a[0] * _a[0];
            _coefficients[1] = _leftBound;
            _coefficients[2] = _rightBound;

            return _coefficients;
        }

        /// <summary>
        /// calculateCoefficients returns this array itself, so each call overwrites an array a
        /// caller may still hold.
        /// </summary>
        private double[] _coefficients = new double[3];
    }
}
