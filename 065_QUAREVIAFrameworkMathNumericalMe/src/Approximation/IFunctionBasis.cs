/*
 * Basis evaluators: the first n basis function values or x-derivatives at x.
 */
namespace QUAREVIA.Framework.Math.NumericalMethods.Approximation
{
    internal interface IFunctionBasis
    {
        double[] FillValue(double x, uint numberOfBasicFunctions);
        double[] FillDerivative(double x, uint numberOfBasicFunctions);
    }
}
