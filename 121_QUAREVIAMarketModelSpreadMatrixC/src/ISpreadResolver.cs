/*
 * Turns a proposed spread expression into a result passed to a callback; ResolveInProgress marks
 * pending work.
 */
using System;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    public interface ISpreadResolver
    {
        bool ResolveInProgress { get; }
        void Resolve(string proposedSpreadExpression, EventHandler<ResolveSpreadExpressionEventArgs> resolveResponseCallback);
    }
}
