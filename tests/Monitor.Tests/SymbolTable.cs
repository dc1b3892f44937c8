/*
 * Keeps the monitor's symbols in a dictionary keyed by new SymbolId values, as an
 * ISymbolSupervisor for the supervisor tests. Add stores a specification in a given resolve state,
 * and Resolve replaces it with a resolved one for the same proposed symbol. The query members read
 * that dictionary. Every symbol gets DefaultBarBuildSpecification, and serialization and the
 * remaining lookups throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.SymbolSupervisor;

namespace Monitor.Tests
{
    /// <summary>The monitor's symbols and their resolution.</summary>
    internal sealed class SymbolTable : ISymbolSupervisor
    {
        private readonly Dictionary<SymbolId, SymbolSpecification> _symbols = new Dictionary<SymbolId, SymbolSpecification>();

        public SymbolId Add(string symbol, ResolveState state)
        {
            // The returned id is the caller's only handle to the entry.
            var symbolId = new SymbolId();
            _symbols.Add(symbolId, SymbolSpecification.CreateInState(symbol, state, null, null, 0, false));
            return symbolId;
        }

        public void Resolve(SymbolId symbolId)
        {
            // The specification is rebuilt rather than changed in place; an unknown id throws
            // KeyNotFoundException on the indexer read.
            _symbols[symbolId] = SymbolSpecification.CreateInState(_symbols[symbolId].ProposedSymbol, ResolveState.Resolved, null, null, 0, false);
        }

        public bool ContainsSymbolId(SymbolId symbolId) => _symbols.ContainsKey(symbolId);
        public IList<SymbolId> GetSymbolIds() => _symbols.Keys.ToList();
        /// <summary>
        /// Lists only Resolved entries: after Add("NQ", Resolved) and Add("XX", Unresolved) it
        /// returns NQ's id alone.
        /// </summary>
        public IList<SymbolId> GetResolvedSymbolIds() => _symbols.Where(p => p.Value.ResolveState == ResolveState.Resolved).Select(p => p.Key).ToList();
        public SymbolSpecification GetSymbolSpecification(SymbolId symbolId) => _symbols[symbolId];
        public IList<SymbolSpecification> GetSymbolSpecifications() => _symbols.Values.ToList();
        public int SymbolsCount => _symbols.Count;

        /// <summary>The bar building of every symbol (the symbol supervisor's default).</summary>
    public IBarBuildSpecification DefaultBarBuildSpecification { get; set; }
        public int GetSymbolsInProgressCount() => throw new NotSupportedException();
        /// <summary>
        /// No symbol has a session association.
        /// </summary>
        public ISymbolSessionAssociation GetAssociation(SymbolId symbolId) => null;
        /// <summary>
        /// Both bar build lookups ignore the id and return the shared default, which is null until
        /// it is set.
        /// </summary>
        public IBarBuildSpecification GetBarBuildSpecification(SymbolId symbolId) => DefaultBarBuildSpecification;
        public bool ContainsSymbol(string symbol, IBarBuildSpecification barBuildSpecification) => throw new NotSupportedException();
        public IEnumerable<SymbolId> GetSymbolIds(Guid associationId) => throw new NotSupportedException();
        public void DeserializeUnversioned(IBitReader archive) => throw new NotSupportedException();
        public IBarBuildSpecification GetSymbolBarBuildSpecification(SymbolId symbolId) => DefaultBarBuildSpecification;
        public void SymbolMapDeserialize(IBitReader archive) => throw new NotSupportedException();
        public void Serialize(IBitWriter archive) => throw new NotSupportedException();
        public void Deserialize(IBitReader archive) => throw new NotSupportedException();
        public void Dispose() { }
    }
}
