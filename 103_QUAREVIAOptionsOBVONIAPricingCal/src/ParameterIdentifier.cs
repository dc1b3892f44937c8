/*
 * Names the parameters that ParameterSpecification objects carry and that each parameter accepter
 * switches on; values are byte-sized and numbered from zero in declaration order.
 */
namespace QUAREVIA.Options.OBVONIA.PricingCalculators
{
    internal enum ParameterIdentifier : byte
    {
        Dividends,
        UnderlyingType,
        OptionExerciseType,
        ForiegnInterestRate,
        InterestRateVolatility,
        InterestRateCorreletion,
        IVSolverType,
        IterationNumber,
        LookbackType,
        HighestPrice,
        LowestPrice,
        BarrierType,
        BarrierValue,
        BarrierRebate,
        SmoothingFactor
    }
}
