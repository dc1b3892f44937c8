/*
 * Comparison operators a condition can use. Older SimpleCondition archives store them as a byte,
 * and ConditionalColoringMatcher orders its matches by operator kind.
 */
namespace QUAREVIA.Market.Service.VisualParametersContract
{
  public enum ConditionOperator : byte
  {
    GreaterThan = 0,
    LessThan,
    Between,
    NotBetween,
    EqualsTo,
    NotEqualsTo,
    HasValue,
    IsTrue,
    IsFalse,
    HasNoValue,
    Contains,
    NotContains,
    /// <summary>Used by 143's FiltersManager.</summary>
    LessThanOrEqual = 12,
    /// <summary>Used by 143's FiltersManager.</summary>
    GreaterThanOrEqual = 13
  }
}
