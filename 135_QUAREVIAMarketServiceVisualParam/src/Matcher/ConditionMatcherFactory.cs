/*
 * Picks the matcher for a condition by data type. It returns null when the condition is not
 * initialized or the type is not Double, Bool or String, so callers must handle a null result.
 */
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.VisualParametersContract.Matcher
{
    public static class ConditionMatcherFactory
    {
        public static IConditionMatcher CreateConditionMatcher(IConditionBase conditionBase, DataType dataType)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(conditionBase, "conditionBase");
            if (!conditionBase.IsInitialized)
                return null;

            switch (dataType)
            {
                case DataType.Double:
                    return new DoubleMatcher(conditionBase);
                case DataType.Bool:
                    return new BooleanMatcher(conditionBase);
                case DataType.String:
                    return new StringMatcher(conditionBase);
                default:
                    return null;
            }
        }
    }
}
