/*
 * Finds which active conditions of a ConditionalColoringGroup match a value. The constructor
 * builds one matcher per active condition through ConditionMatcherFactory and sorts them into
 * three lists. MatchAll then yields matches lazily: EqualsTo and NotEqualsTo first, then other
 * operators, then HasValue and HasNoValue, each in list order. The lists are built only once, so
 * conditions changed later are not seen by an existing matcher.
 */
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.VisualParametersContract.Matcher;

namespace QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring
{
  public sealed class ConditionalColoringMatcher
  {
    readonly ConditionalColoringGroup _group;
    readonly List<IConditionMatcher> _otherConditions = new List<IConditionMatcher>();
    readonly List<IConditionMatcher> _equalsToConditions = new List<IConditionMatcher>();
    readonly List<IConditionMatcher> _hasValueConditions = new List<IConditionMatcher>();

    public ConditionalColoringMatcher(ConditionalColoringGroup group)
    {
      _group = QUAREVIAUtils.EnsureArgumentNotNull(group, "group");
      splitConditions();
    }

    /// <summary>
    /// Takes the first match in that priority order. For example, with conditions GreaterThan 10,
    /// EqualsTo 5 and HasValue, the value 5 yields the EqualsTo condition even though it is second
    /// in the list.
    /// </summary>
    public SimpleCondition MatchFirst(object value)
    {
      return MatchAll(value).GetTheFirstComeAcrossElement();
    }

    public IEnumerable<SimpleCondition> MatchAll(object value)
    {
      // IsEmpty is read from the group each time enumeration starts, unlike the three lists.
      if (_group.IsEmpty)
        yield break;

      foreach (IConditionMatcher matcher in _equalsToConditions.Where(bg => bg.IsMatch(value)))
      {
        yield return (SimpleCondition)matcher.Condition;
      }

      foreach (IConditionMatcher matcher in _otherConditions.Where(bg => bg.IsMatch(value)))
      {
        yield return (SimpleCondition)matcher.Condition;
      }

      foreach (IConditionMatcher matcher in _hasValueConditions.Where(bg => bg.IsMatch(value)))
      {
        yield return (SimpleCondition)matcher.Condition;
      }
    }

    private void splitConditions()
    {
      _otherConditions.Clear();
      _equalsToConditions.Clear();
      _hasValueConditions.Clear();
      foreach (SimpleCondition condition in _group.Conditions)
      {
        if (!condition.IsActive)
          continue;

        IConditionMatcher matcher = ConditionMatcherFactory.CreateConditionMatcher(condition, _group.DataType);
        // Conditions for which the factory returns null are skipped and can never match.
        if (matcher == null)
          continue;

        switch (condition.Operator)
        {
          case ConditionOperator.EqualsTo:
          case ConditionOperator.NotEqualsTo:
            _equalsToConditions.Add(matcher);
            break;
          case ConditionOperator.HasValue:
          case ConditionOperator.HasNoValue:
            _hasValueConditions.Add(matcher);
            break;
          default:
            _otherConditions.Add(matcher);
            break;
        }
      }
    }
  }
}
