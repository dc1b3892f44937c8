/*
 * Concrete EntityId for symbols. The constructors forward to the base class for a new random id,
 * one read from an archive, a copy, or a given Guid, which only this assembly may pass.
 */
using System;
using System.Diagnostics;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Trading.FxQuoteboard.Domain
{
    [DebuggerStepThrough]
    public sealed class SymbolId : EntityId
    {
        public SymbolId()
        { }
        
        public SymbolId(IBitReader archive) : base(archive)
        { }

        public SymbolId(SymbolId symbolId) : base(symbolId)
        { }

        internal SymbolId(Guid id) : base(id)
        { }
    }
}
