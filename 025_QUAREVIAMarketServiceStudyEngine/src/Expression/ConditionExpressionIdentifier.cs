/*
 * Supplies the base class with the expression taken from a condition instance, which is read once
 * in the constructor and returned unchanged on every lookup.
 */
using AutomationLib;

namespace QUAREVIA.Market.Service.StudyEngine.Expression
{
    internal sealed class ConditionExpressionIdentifier: ExpressionIdentifier
    {
        private readonly ICQGExpression _quareviaExpression;

        public ConditionExpressionIdentifier(ICQGConditionInstance quareviaCondition)
        {
            _quareviaExpression = (ICQGExpression)quareviaCondition.Expression;
        }

        protected override ICQGExpression GetQuareviaExpression()
        {
            return _quareviaExpression;
        }
    }
}
