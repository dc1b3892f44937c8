/*
 * Resolves proposed spread expression text asynchronously into ISpreadExpressionInfo; the same
 * callback identifies the request when trying to cancel it.
 */
using System;
using QUAREVIA.Market.Model.SpreadMatrixContract;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    internal interface ISpreadExpressionResolver
    {
        void ResolveExpression(string proposedExpression, EventHandler<AsyncResolveEventArgs<ISpreadExpressionInfo>> callback);
        bool TryCancelResolution(EventHandler<AsyncResolveEventArgs<ISpreadExpressionInfo>> callback);
    }
}
