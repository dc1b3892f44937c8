/*
 * Produces a requested number of Gaussian quadrature nodes as an array.
 */
namespace QUAREVIA.Framework.Math.NumericalMethods.Integration
{
    internal interface IQuadratureNodeCalculator
    {
        GaussianQuadratureNode[] Calculate(uint numberOfNodes);
    }
}
