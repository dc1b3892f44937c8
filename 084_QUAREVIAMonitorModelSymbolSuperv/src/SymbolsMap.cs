/*
 * Holds the supervised symbols in insertion order, with a SymbolSpecification and a bar build
 * specification per SymbolId, kept in three collections that addSymbol, RemoveSymbol and Clear
 * change together. A symbol enters in the initial state from a proposed string, moves to in
 * progress, and is later replaced by a resolved specification through ReplaceSymbol, whose result
 * tells whether the bar build specification should be reset. Serialization writes version byte 1,
 * then for each symbol its id, its proposed symbol and its bar build specification only when that
 * differs from the default. Loading rebuilds initial specifications and marks the loaded ids whose
 * bar build specification is to be kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.SymbolSupervisor
{
    internal sealed class SymbolsMap : IArchiveSerializable
    {
        /// <summary>
        /// Written by Serialize; Deserialize also accepts 0, whose entries always carry a bar build
        /// specification.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 1;
        private readonly IStudyFactory _studyFactory;
        /// <summary>
        /// Source of the clones given to new symbols, and the reference value that decides whether
        /// a specification is written on save.
        /// </summary>
        private readonly IBarBuildSpecification _defaultBarBuildSpecification;

        private readonly Dictionary<SymbolId, SymbolSpecification> _symbolSpecifications;
        private readonly Dictionary<SymbolId, IBarBuildSpecification> _barBuildSpecifications;
        /// <summary>
        /// Gives the order for GetSymbolIds and serialization, which dictionary enumeration does
        /// not define.
        /// </summary>
        private readonly List<SymbolId> _orderedSymbols;
        /// <summary>
        /// Ids whose bar build specification should survive their first ReplaceSymbol; each id is
        /// taken off by that call.
        /// </summary>
        private readonly List<SymbolId> _symbolIdsToKeepBarBuildSpecification;

        public SymbolsMap(IStudyFactory studyFactory, IBarBuildSpecification defaultBarBuildSpecification)
        {
            _studyFactory = studyFactory;
            _defaultBarBuildSpecification = defaultBarBuildSpecification;

            _orderedSymbols = new List<SymbolId>();
            _symbolSpecifications = new Dictionary<SymbolId, SymbolSpecification>();
            _barBuildSpecifications = new Dictionary<SymbolId, IBarBuildSpecification>();
            _symbolIdsToKeepBarBuildSpecification = new List<SymbolId>();
        }

        public int Count => _orderedSymbols.Count;

        public IBarBuildSpecification DefaultBarBuildSpecification => _defaultBarBuildSpecification;

        /// <summary>
        /// Stores a clone of the given specification and marks the id as kept, unlike AddSymbol,
        /// which uses the default and leaves the id unmarked.
        /// </summary>
        public SymbolId AddSymbolInInitialState(
            string symbol,
            IBarBuildSpecification barBuildSpecification)
        {
            var symbolSpecification = SymbolSpecification.CreateInitial(proposedSymbol: symbol);

            var symbolId = addSymbol(symbolSpecification, barBuildSpecification.Clone());

            _symbolIdsToKeepBarBuildSpecification.Add(symbolId);

            return symbolId;
        }

        /// <summary>
        /// A state other than NotStarted is only logged; the specification is still rebuilt with
        /// InProgress and its other fields carried over.
        /// </summary>
        public void SwitchToInProgressState(SymbolId symbolId)
        {
            QUAREVIAUtils.Verify(this.ContainsSymbolId(symbolId), "Can't change resolve state, because symbol doesn't exist in the supervisor.");

            var symbolSpecification = GetSymbolSpecification(symbolId);

            if (symbolSpecification.ResolveState != ResolveState.NotStarted)
            {
                Log.Error(
                    "[SymbolsMap.SwitchToInProgressState] Can't change state from '{0}' to 'In Progress'.",
                    symbolSpecification.ResolveState);
            }

            _symbolSpecifications[symbolId] = SymbolSpecification.CreateInState(
                symbolSpecification.ProposedSymbol,
                ResolveState.InProgress,
                symbolSpecification.QFormulaId,
                symbolSpecification.QFormulaSegmentsIds,
                symbolSpecification.DelayMinutes,
                symbolSpecification.IsEodSymbol);
        }

        public SymbolId AddSymbol(SymbolSpecification symbolSpecification)
        {
            return addSymbol(symbolSpecification, _defaultBarBuildSpecification.Clone());
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so a failed remove from the ordered list leaves the
        /// dictionaries untouched. The id also stays in _symbolIdsToKeepBarBuildSpecification.
        /// </summary>
        public void RemoveSymbol(SymbolId symbolId)
        {
            QUAREVIAUtils.Verify(
                _orderedSymbols.Remove(symbolId) && _symbolSpecifications.Remove(symbolId)
                                                 && _barBuildSpecifications
                                                     .Remove(symbolId),
                "Symbols map doesn't contain symbol specification for symbol id {0}.",
                symbolId);
        }

        /// <summary>
        /// Linear over all symbols; both the symbol match and the bar build specification's Equals
        /// must hold.
        /// </summary>
        public bool ContainsSymbol(string symbol, IBarBuildSpecification barBuildSpecification)
        {
            foreach (var pair in _symbolSpecifications)
            {
                var id = pair.Key;
                var symbolSpecification = pair.Value;
                var specification = _barBuildSpecifications[id];

                if (symbolSpecification.MatchSymbol(symbol) && specification.Equals(barBuildSpecification))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// List.Contains, so the cost grows with the symbol count.
        /// </summary>
        public bool ContainsSymbolId(SymbolId symbolId)
        {
            return _orderedSymbols.Contains(symbolId);
        }

        public SymbolSpecification GetSymbolSpecification(SymbolId symbolId)
        {
            QUAREVIAUtils.Verify(
                _symbolSpecifications.TryGetValue(symbolId, out var result),
                "Symbols map doesn't contain symbol specification with symbol id {0}.",
                symbolId);

            return result;
        }

        /// <summary>
        /// The result is true only when the id was not kept and the new specification has no
        /// QFormulaId. Example: "ABC" added by AddSymbolInInitialState and replaced by a resolved
        /// "ABC" without a formula gives Remove true and equal names, so kept is true and the
        /// result is false; the same symbol added through AddSymbol gives true.
        /// </summary>
        public bool ReplaceSymbol(SymbolId symbolId, SymbolSpecification symbolSpecification)
        {
            QUAREVIAUtils.Verify(
                _symbolSpecifications.TryGetValue(symbolId, out var existedSpecification),
                "Symbol specification with id {0} wasn't found.",
                symbolId);

            _symbolSpecifications[symbolId] = symbolSpecification;

            logSymbolData(symbolId, symbolSpecification);

            // Remove runs first and takes the id off the keep list even when the proposed symbols
            // differ, so only the first replacement can keep the specification.
            var isBarBuildSpecificationKept = _symbolIdsToKeepBarBuildSpecification.Remove(symbolId)
                                              && existedSpecification.ProposedSymbol == symbolSpecification.ProposedSymbol;

            return !isBarBuildSpecificationKept && !symbolSpecification.QFormulaId.HasValue;
        }

        public IBarBuildSpecification GetBarBuildSpecification(SymbolId symbolId)
        {
            QUAREVIAUtils.Verify(_barBuildSpecifications.TryGetValue(symbolId, out var result),
                "Symbols map doesn't contain bar build  specification with symbol id {0}.", symbolId);

            return result;
        }

        /// <summary>
        /// Returns false and stores nothing when Equals reports no change; otherwise the clone is
        /// stored and the result is true.
        /// </summary>
        public bool ReplaceBarBuildSpecification(SymbolId symbolId, IBarBuildSpecification barBuildSpecification)
        {
            QUAREVIAUtils.Verify(
                _barBuildSpecifications.ContainsKey(symbolId), "Bar build specification with id {0} wasn't found.",
                symbolId);

            if (!_barBuildSpecifications[symbolId].Equals(barBuildSpecification))
            {
                _barBuildSpecifications[symbolId] = barBuildSpecification.Clone();

                return true;
            }

            return false;
        }

        public IList<SymbolId> GetSymbolIds()
        {
            // The read-only wrapper reflects later additions and removals.
            return _orderedSymbols.AsReadOnly();
        }

        public IList<SymbolSpecification> GetSymbolSpecifications()
        {
            // Copied in dictionary order, which may differ from _orderedSymbols.
            return new List<SymbolSpecification>(_symbolSpecifications.Values);
        }

        public void Clear()
        {
            // Only the three main collections are emptied; ids stay listed in
            // _symbolIdsToKeepBarBuildSpecification.
            _orderedSymbols.Clear();
            _symbolSpecifications.Clear();
            _barBuildSpecifications.Clear();
        }

        /// <summary>
        /// Reads a count, then an id and a proposed symbol per entry; every symbol gets a clone of
        /// the default, and no id is marked as kept.
        /// </summary>
        public void DeserializeUnversioned(IBitReader archive)
        {
            Clear();

            var count = archive.ReadInt32();

            for (var i = 0; i < count; i++)
            {
                var symbolId = new SymbolId(archive);
                var proposedSymbol = archive.ReadString();

                addSymbol(
                    symbolId,
                    SymbolSpecification.CreateInitial(proposedSymbol),
                    _defaultBarBuildSpecification.Clone());
            }
        }

        /// <summary>
        /// Each specification's SessionGroup.GroupTypeId is compared with sessionTypeId; on a match
        /// the custom session is reset when deleted and refreshed otherwise, and the id is
        /// collected.
        /// </summary>
        public IEnumerable<SymbolId> UpdateCustomSessions(Guid sessionTypeId, bool isCustomSessionDeleted)
        {
            var symbolsToUpdate = new List<SymbolId>();

            foreach (var specificationPair in _barBuildSpecifications)
            {
                if (specificationPair.Value.UpdateSession(sessionTypeId, isCustomSessionDeleted))
                {
                    symbolsToUpdate.Add(specificationPair.Key);
                }
            }

            return symbolsToUpdate;
        }

        /// <summary>
        /// Only a non-null association that applies to all symbols and is not deleted sets the
        /// session name; any other case returns an empty list. Each associated id must be in the
        /// map, or the indexer throws.
        /// </summary>
        public IEnumerable<SymbolId> UpdateSymbolSessionAssociations(
            ISymbolSessionAssociation association,
            IEnumerable<SymbolId> associatedSymbols,
            bool isSymbolSessionAssociationDeleted)
        {
            var symbolIdsToUpdate = new List<SymbolId>();

            if (association != null && association.IsForAll && !isSymbolSessionAssociationDeleted)
            {
                symbolIdsToUpdate.AddRange(associatedSymbols);

                foreach (var symbolId in symbolIdsToUpdate)
                {
                    BarBuildSpecificationUtility.UpdateSymbolBarBuildSpecificationSession(
                        _barBuildSpecifications[symbolId],
                        association);
                }
            }

            return symbolIdsToUpdate;
        }

        public void Serialize(IBitWriter archive)
        {
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);
        }

        /// <summary>
        /// Clear runs before the version is read, so earlier contents are gone even when the
        /// version is not supported.
        /// </summary>
        public void Deserialize(IBitReader archive)
        {
            Clear();

            var version = archive.ReadByte();

            switch (version)
            {
                case 0:
                    deserializeVersion0(archive);
                    break;

                case 1:
                    deserializeVersion1(archive);
                    break;

                default:
                    QUAREVIAUtils.Verify(
                        false,
                        "Not supported serialization version {0} of type {1}.",
                        version,
                        GetType());
                    break;
            }
        }

        private SymbolId addSymbol(
            SymbolSpecification symbolSpecification,
            IBarBuildSpecification barBuildSpecification)
        {
            return addSymbol(new SymbolId(), symbolSpecification, barBuildSpecification);
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate id after the id has already been appended to
        /// _orderedSymbols.
        /// </summary>
        private SymbolId addSymbol(
            SymbolId symbolId,
            SymbolSpecification symbolSpecification,
            IBarBuildSpecification barBuildSpecification)
        {
            _orderedSymbols.Add(symbolId);
            _symbolSpecifications.Add(symbolId, symbolSpecification);
            _barBuildSpecifications.Add(symbolId, barBuildSpecification);

            logSymbolData(symbolId, symbolSpecification);

            return symbolId;
        }

        private void serializeRecentVersion(IBitWriter archive)
        {
            archive.WriteInt32(_orderedSymbols.Count);

            foreach (var symbolId in _orderedSymbols)
            {
                symbolId.Serialize(archive);

                var proposedSymbol = _symbolSpecifications[symbolId].ProposedSymbol;
                archive.WriteString(proposedSymbol);

                var barBuildSpecification = _barBuildSpecifications[symbolId];
                // Example: a symbol whose specification Equals the default writes false and no
                // specification; on load it gets a clone of the default back.
                var serializeBarBuildSpecification = !barBuildSpecification.Equals(_defaultBarBuildSpecification);
                archive.WriteBool(serializeBarBuildSpecification);

                if (serializeBarBuildSpecification)
                {
                    _studyFactory.SerializeBarBuildSpecification(archive, barBuildSpecification);
                }
            }
        }

        /// <summary>
        /// Every entry carries a specification, and each loaded id is marked as kept.
        /// </summary>
        private void deserializeVersion0(IBitReader archive)
        {
            var count = archive.ReadInt32();

            for (var i = 0; i < count; i++)
            {
                var symbolId = new SymbolId(archive);
                var proposedSymbol = archive.ReadString();
                var barBuildSpecification = _studyFactory.DeserializeBarBuildSpecification(archive);

                addSymbol(symbolId, SymbolSpecification.CreateInitial(proposedSymbol), barBuildSpecification);
                _symbolIdsToKeepBarBuildSpecification.Add(symbolId);
            }
        }

        /// <summary>
        /// Reads the layout of serializeRecentVersion: a bool flag before each optional
        /// specification, defaulting to a clone of the default.
        /// </summary>
        private void deserializeVersion1(IBitReader archive)
        {
            var count = archive.ReadInt32();

            for (var i = 0; i < count; i++)
            {
                var symbolId = new SymbolId(archive);
                var proposedSymbol = archive.ReadString();

                var barBuildSpecification = _defaultBarBuildSpecification.Clone();
                var deserializeBarBuildSpecification = archive.ReadBool();

                if (deserializeBarBuildSpecification)
                {
                    barBuildSpecification = _studyFactory.DeserializeBarBuildSpecification(archive);
                }

                addSymbol(symbolId, SymbolSpecification.CreateInitial(proposedSymbol), barBuildSpecification);
                _symbolIdsToKeepBarBuildSpecification.Add(symbolId);
            }
        }

        private static void logSymbolData(SymbolId symbolId, SymbolSpecification symbolSpecification)
        {
            Log.Info(
                "[SymbolsMap.logSymbolData] SymbolId: {0} FullName: {1} ResolveState: {2}.",
                symbolId,
                symbolSpecification.FullSymbol,
                symbolSpecification.ResolveState);
        }

        /// <summary>
        /// Unresolved symbols are left unchanged, and an unknown id makes the indexer throw. A
        /// reset copies the symbol settings from the default and sets the default session for
        /// association.Symbol when an association is given; otherwise only the session name is set,
        /// and only for an association that applies to all symbols.
        /// </summary>
        public void UpdateBarBuildSpecification(
            ISymbolSessionAssociation association, 
            SymbolId symbolId,
            bool toResetToDefault)
        {
            if (_symbolSpecifications[symbolId].ResolveState != ResolveState.Resolved)
            {
                return;
            }

            if (toResetToDefault)
            {
                BarBuildSpecificationUtility.UpdateSymbolBarBuildSpecification(_defaultBarBuildSpecification, _barBuildSpecifications[symbolId], association);
            }
            else
            {
                BarBuildSpecificationUtility.UpdateSymbolBarBuildSpecificationSession(_barBuildSpecifications[symbolId], association);
            }
        }
    }
}
