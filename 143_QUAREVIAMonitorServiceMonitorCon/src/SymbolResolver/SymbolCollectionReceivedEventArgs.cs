/*
 * Event data that pairs a SymbolId with the ISymbolCollection received for it; the constructor
 * passes both arguments through EnsureArgumentNotNull and stores what it returns in read-only
 * fields.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using System;

namespace QUAREVIA.Monitor.Service.MonitorController.SymbolResolver
{
	internal sealed class SymbolCollectionReceivedEventArgs : EventArgs
	{
		public readonly SymbolId SymbolId;
		public readonly ISymbolCollection SymbolCollection;

		public SymbolCollectionReceivedEventArgs(SymbolId symbolId, ISymbolCollection symbolCollection)
		{
			SymbolId = symbolId.EnsureArgumentNotNull("symbolId");
			SymbolCollection = symbolCollection.EnsureArgumentNotNull("symbolCollection");
		}
	}
}
