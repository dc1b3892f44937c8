/*
 * Base for the condition matchers. It holds the condition and checks in the constructor that the
 * condition has at least as many parameters as its operator requires, so subclasses can index
 * those parameters directly.
 */
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.VisualParametersContract.Matcher
{
    internal abstract class MatcherBase : IConditionMatcher, IMatcher
    {
        public abstract bool IsMatch(object valueObject);

        protected MatcherBase(IConditionBase conditionBase)
        {
            Condition = QUAREVIAUtils.EnsureArgumentNotNull(conditionBase, "conditionBase");
            var requiredParametersCount = ConditionBase.GetParametersCount(conditionBase.Operator);
            // An operator needing no parameters passes even with a null Parameters array;
            // parameters beyond the required count are allowed.
            QUAREVIAUtils.Verify(requiredParametersCount == 0 || (conditionBase.Parameters != null && requiredParametersCount <= conditionBase.Parameters.Length), "Inconsistent numbers of parameters for operator are found.");
        }

        #region IMatcher members

        public IConditionBase Condition
        {
            get; private set;
        }
        #endregion
    }
}
