/*
 * Contract for a parameterized polynomial form: its value at x, partial derivatives with respect
 * to its parameters, parameter loading, conversion to a Polynom and starting parameters.
 */
using QUAREVIA.Framework.Math.NumericalMethods.Polynomials;

namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation.NonnegativePolynomial.FormFunctions
{
    internal interface IFormFunction
    {
        double CalculateValue(double x);
        double[] CalculateDerivatives(double x);
        Polynom ConvertToPolynom();
        void AcceptParameters(double[] parameters);
        double[] InitialParameters
        {
            get;
        }
    }

}
