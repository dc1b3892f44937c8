/*
 * Outcome codes of a minimization: success, iteration limit or precision limit.
 */
namespace QUAREVIA.Framework.Math.NumericalMethods.Minimization
{
    internal enum MinimizationResultCode
    {
        Success,
        NumberOfAcceptableInterationsReached,
        MinimumCalculationPrecisionReached,
    }
}
