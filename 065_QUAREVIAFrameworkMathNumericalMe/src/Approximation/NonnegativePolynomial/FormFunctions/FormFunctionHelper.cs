/*
 * Maps unconstrained parameters into the approximation interval [L, R] and supplies that map's
 * derivative and a squaring helper.
 */
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
    internal sealed class FormFunctionHelper
    {
        private readonly double _leftBound;
        private readonly double _rightBound;

        public FormFunctionHelper(Interval approximationInterval)
        {
            _leftBound = approximationInterval.LeftBound;
            _rightBound = approximationInterval.RightBound;
        }

        public double InIntervalValue(double a)
        {
            // a²/(1+a²) lies in [0, 1), so the result lies in [L, R); for [2, 4] and a = 1 it is
            // 3.
            return _leftBound + (_rightBound - _leftBound) * a * a / (1 + a * a);
        }

        public double InIntervalDerivative(double a)
        {
            return (_rightBound - _leftBound) * (a + a) / ((1 + a * a) * (1 + a * a));
        }

        public double CalculateSquare(double x)
        {
            return x * x;
        }
    }
}
