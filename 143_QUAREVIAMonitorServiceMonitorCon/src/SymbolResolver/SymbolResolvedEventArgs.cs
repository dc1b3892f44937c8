/*
 * Event data that pairs a SymbolId with the IResolvedExpressionData produced for it; both values
 * pass through EnsureArgumentNotNull in the constructor and are then fixed in read-only public
 * fields.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using System;

namespace QUAREVIA.Monitor.Service.MonitorController.SymbolResolver
{
	internal sealed class SymbolResolvedEventArgs : EventArgs
	{
		public readonly SymbolId SymbolId;
		public readonly IResolvedExpressionData ResolvedExpressionData;

		public SymbolResolvedEventArgs(SymbolId symbolId, IResolvedExpressionData resolvedExpressionData)
		{
			SymbolId = symbolId.EnsureArgumentNotNull("symbolId");
			ResolvedExpressionData = resolvedExpressionData.EnsureArgumentNotNull("resolvedExpressionData");
		}
	}
}
