/*
 * Minimal IAoExpression whose Id is the given symbol; SymbolSpecification.CreateInState attaches
 * one built from the proposed symbol.
 */
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;

namespace QUAREVIA.Monitor.Domain.Data
{
    internal sealed class EmptyAoExpression : IAoExpression
    {
        public EmptyAoExpression(string symbol)
        {
            Id = symbol;
        }

        public string Id { get; private set; }
    }
}
