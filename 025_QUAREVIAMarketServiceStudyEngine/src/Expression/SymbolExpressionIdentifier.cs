/*
 * Supplies the base class with an expression passed in directly, returning that same stored object
 * on every lookup so its ID and display string are read lazily.
 */
using AutomationLib;

namespace QUAREVIA.Market.Service.StudyEngine.Expression
{
    internal sealed class SymbolExpressionIdentifier: ExpressionIdentifier
    {
        private readonly ICQGExpression _quareviaExpression;

        public SymbolExpressionIdentifier(ICQGExpression quareviaExpression)
        {
            _quareviaExpression = quareviaExpression;
        }

        protected override ICQGExpression GetQuareviaExpression()
        {
            return _quareviaExpression;
        }
    }
}
