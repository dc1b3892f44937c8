/*
 * Holds what every form function shares: interval bounds, current parameters, a reusable
 * derivative buffer and starting parameters. Subclasses supply the value, the derivatives and the
 * root list, and ConvertToPolynom passes that list to FormFunctionConverter.
 */
using QUAREVIA.Framework.Math.NumericalMethods.Polynomials;
using QUAREVIA.Framework.Math.NumericalMethodsContract;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
    internal abstract class FormFunctionBase : IFormFunction
    {
        /// <summary>
        /// Filled by AcceptParameters and read by every subclass evaluation; it stays all zeros
        /// until then.
        /// </summary>
        protected double[] _a;

        protected readonly double _leftBound;
        protected readonly double _rightBound;
        protected double[] _derivatives;
        protected readonly double[] _initialParametersApproximation;
        #region Interface of the IFormFunction

        public abstract double CalculateValue(double x);

        public abstract double[] CalculateDerivatives(double x);

        protected abstract double[] calculateCoefficients();

        #endregion


        #region Implementation of the IFormFunction
        public FormFunctionBase(Interval approximationInterval, uint parametersCount, double[] parametersApproximation)
        {
            _leftBound = approximationInterval.LeftBound;
            _rightBound = approximationInterval.RightBound;
            _initialParametersApproximation = parametersApproximation;
            _derivatives = new double[parametersCount];
            _a = new double[parametersCount];
        }

        public void AcceptParameters(double[] parameters)
        {
            // Copies exactly parametersCount values: shorter input makes Array.Copy throw, and
            // extra entries are ignored.
            System.Array.Copy(parameters, _a, _a.Length);
        }

        public virtual Polynom ConvertToPolynom()
        {
            return FormFunctionConverter.ToPolynom(calculateCoefficients());
        }

        public double[] InitialParameters
        {
            get
            {
                // Returns the constructor's array itself, not a copy.
                return _initialParametersApproximation;
            }
        }
        #endregion
    }
}
