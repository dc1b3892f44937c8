/*
 * Symbol identifier over EntityId: a new Guid, an archive read, a copy of another SymbolId, or an
 * internal wrap of a Guid.
 */
using System;
using System.Diagnostics;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Monitor.Domain.Data.Identifiers
{
	[DebuggerStepThrough]
	public sealed class SymbolId : EntityId
	{
		public SymbolId()
		{
		}

		public SymbolId(IBitReader archive)
			: base(archive)
		{
		}

		public SymbolId(SymbolId symbolId)
			: base(symbolId)
		{
		}

		internal SymbolId(Guid id)
			: base(id)
		{
		}
	}
}
