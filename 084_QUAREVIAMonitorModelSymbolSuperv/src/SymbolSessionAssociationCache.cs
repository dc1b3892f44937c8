/*
 * Keeps, for each session association id, the association object fetched from the manager and the
 * list of symbol ids whose commodity symbol it covers. Symbols are attached either by
 * AddAssociation, which scans a SymbolsMap for matching commodity symbols, or by AddSymbol, which
 * asks the manager by a resolved symbol's commodity symbol. An association is cached only once a
 * symbol is attached, and it is dropped when its last symbol leaves or the manager stops returning
 * it. The two dictionaries always hold the same keys, because apart from Clear only addAssociation
 * and removeAssociation add or remove keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.SymbolSupervisor
{
    /// <summary>
    /// The class is responsible for caching symbols with session associations and association data.
    /// </summary>
    internal sealed class SymbolSessionAssociationCache
    {
        /// <summary>
        /// Queried by id and by commodity symbol, and queried again by ReplaceAssociation to
        /// refresh a cached object.
        /// </summary>
        private readonly ISymbolSessionAssociationManager _symbolSessionAssociationManager;

        /// <summary>
        /// Contains and GetAssociation read this map; its keys match those of _idToSymbolsMap.
        /// </summary>
        private readonly Dictionary<Guid, ISymbolSessionAssociation> _idToAssociationMap
            = new Dictionary<Guid, ISymbolSessionAssociation>();

        /// <summary>
        /// A list is created together with its first symbol and removed when it empties, so a
        /// stored list is never empty.
        /// </summary>
        private readonly Dictionary<Guid, List<SymbolId>> _idToSymbolsMap = new Dictionary<Guid, List<SymbolId>>();

        public SymbolSessionAssociationCache(ISymbolSessionAssociationManager symbolSessionAssociationManager)
        {
            _symbolSessionAssociationManager = symbolSessionAssociationManager;
        }

        public IEnumerable<Guid> AssociationIds => _idToSymbolsMap.Keys;

        /// <summary>
        /// An id that is already cached returns at once, so its symbols are not rescanned. If the
        /// manager has no such association, or no symbol in symbolsMap matches its commodity
        /// symbol, the cache stays unchanged.
        /// </summary>
        public void AddAssociation(Guid associationId, SymbolsMap symbolsMap)
        {
            if (_idToAssociationMap.ContainsKey(associationId))
            {
                return;
            }

            var association = _symbolSessionAssociationManager.GetById(associationId);

            if (association == null)
            {
                return;
            }

            addAssociation(association, symbolsMap);
        }

        /// <summary>
        /// Ids that are not cached are ignored. A refreshed object replaces the old one and keeps
        /// its symbol list; a null from the manager drops the entry together with its symbols.
        /// </summary>
        public void ReplaceAssociation(Guid associationId)
        {
            if (_idToAssociationMap.ContainsKey(associationId))
            {
                var association = _symbolSessionAssociationManager.GetById(associationId);

                if (association == null)
                {
                    removeAssociation(associationId);
                }
                else
                {
                    _idToAssociationMap[associationId] = association;
                }
            }
        }

        /// <summary>
        /// Returns false when the id is not cached, and true after both maps have lost it.
        /// </summary>
        public bool RemoveAssociation(Guid associationId)
        {
            if (!Contains(associationId))
            {
                return false;
            }

            removeAssociation(associationId);

            return true;
        }

        /// <summary>
        /// Unresolved symbols are skipped, so they belong to no association until they are added
        /// again in the resolved state.
        /// </summary>
        public void AddSymbol(SymbolId symbolId, SymbolSpecification symbolSpecification)
        {
            if (symbolSpecification.ResolveState != ResolveState.Resolved)
            {
                return;
            }

            var association = _symbolSessionAssociationManager.GetByCommoditySymbol(symbolSpecification.CommoditySymbol);

            if (association != null)
            {
                addAssociation(association, symbolId);
            }
        }

        /// <summary>
        /// Remove-then-add moves a symbol to the association for its new commodity symbol; an
        /// association left empty is dropped on the way.
        /// </summary>
        public void ReplaceSymbol(SymbolId symbolId, SymbolSpecification symbolSpecification)
        {
            RemoveSymbol(symbolId);
            AddSymbol(symbolId, symbolSpecification);
        }

        /// <summary>
        /// If this was the last symbol of its association, the whole association is removed, and
        /// GetAssociation by that id then returns null.
        /// </summary>
        public void RemoveSymbol(SymbolId symbolId)
        {
            var association = GetAssociation(symbolId);

            if (association != null)
            {
                var symbols = _idToSymbolsMap[association.Id];

                symbols.Remove(symbolId);

                if (symbols.Count == 0)
                {
                    removeAssociation(association.Id);
                }
            }
        }

        /// <summary>
        /// An unknown id yields a new empty list instead of null; a known id returns the stored
        /// list itself.
        /// </summary>
        public IEnumerable<SymbolId> GetSymbolIds(Guid associationId)
        {
            if (!_idToSymbolsMap.TryGetValue(associationId, out var symbolIds))
            {
                symbolIds = new List<SymbolId>();
            }

            return symbolIds;
        }

        public void Clear()
        {
            _idToSymbolsMap.Clear();
            _idToAssociationMap.Clear();

            Log.Debug("[SymbolSessionAssociationCache] : The cache is cleared.");
        }

        public bool Contains(Guid associationId)
        {
            return _idToAssociationMap.ContainsKey(associationId);
        }

        public ISymbolSessionAssociation GetAssociation(Guid associationId)
        {
            if (!Contains(associationId))
            {
                return null;
            }

            return _idToAssociationMap[associationId];
        }

        /// <summary>
        /// Linear scan over all associations; the first list containing the symbol decides the
        /// result.
        /// </summary>
        public ISymbolSessionAssociation GetAssociation(SymbolId symbolId)
        {
            foreach (var pair in _idToSymbolsMap)
            {
                if (pair.Value.Contains(symbolId))
                {
                    return _idToAssociationMap[pair.Key];
                }
            }

            return null;
        }

        /// <summary>
        /// Attaches every symbol whose commodity symbol equals association.Symbol; zero matches add
        /// nothing.
        /// </summary>
        private void addAssociation(
            ISymbolSessionAssociation association,
            SymbolsMap symbolsMap)
        {
            foreach (var symbolId in symbolsMap.GetSymbolIds())
            {
                if (symbolsMap.GetSymbolSpecification(symbolId).CommoditySymbol.Equals(association.Symbol))
                {
                    addAssociation(association, symbolId);
                }
            }
        }

        /// <summary>
        /// The association object is stored only on its first symbol, so the ADDED message is
        /// logged once per association.
        /// </summary>
        private void addAssociation(
            ISymbolSessionAssociation association,
            SymbolId symbol)
        {
            if (!_idToSymbolsMap.TryGetValue(association.Id, out var symbols))
            {
                symbols = new List<SymbolId>();
                _idToSymbolsMap.Add(association.Id, symbols);
            }

            symbols.Add(symbol);

            if (!_idToAssociationMap.ContainsKey(association.Id))
            {
                _idToAssociationMap.Add(association.Id, association);

                Log.Debug(
                    "[SymbolSessionAssociationCache] : New symbol session association is ADDED "
                         + "(Symbol = {0}, Id = {1}).",
                    association.Symbol,
                    association.Id);
            }
        }

        /// <summary>
        /// The indexer throws for an unknown id, so callers check Contains or obtain the id from
        /// this map first.
        /// </summary>
        private void removeAssociation(Guid associationId)
        {
            var association = _idToAssociationMap[associationId];

            _idToAssociationMap.Remove(associationId);
            _idToSymbolsMap.Remove(associationId);

            Log.Debug(
                "[SymbolSessionAssociationCache] : Symbol session association is REMOVED (Symbol = {0}, Id = {1}).",
                association.Symbol,
                association.Id);
        }
    }
}
