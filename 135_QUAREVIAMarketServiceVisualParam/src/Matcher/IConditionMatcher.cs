/*
 * Declares a condition, an operator with string parameters and an initialized flag, and a matcher
 * that exposes one such condition.
 */
using QUAREVIA.Market.Domain.Data.ConditionalFormatting;

namespace QUAREVIA.Market.Service.VisualParametersContract.Matcher
{
    public interface IConditionBase
    {
        ConditionOperator Operator { get; }
        string[] Parameters { get; }
        bool IsInitialized { get; }
    }

   public interface IConditionMatcher : IMatcher
    {
        IConditionBase Condition { get;  }
    }
}
