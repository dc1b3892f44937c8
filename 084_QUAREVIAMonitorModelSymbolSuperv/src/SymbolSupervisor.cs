/*
 * Keeps the monitor's symbols and their session associations in step. A SymbolsMap owns the
 * symbols, their SymbolIds, resolve states and bar build specifications. A
 * SymbolSessionAssociationCache, built on the association manager that the study factory supplies,
 * links symbols and association Guids to associations. Adding or replacing a symbol writes the map
 * first, then the cache, then feeds the cache's association back into the map's bar build
 * specification. Archives hold a version byte followed by the map alone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;

namespace QUAREVIA.Monitor.Model.SymbolSupervisor
{
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1124:DoNotUseRegions", Justification = "Resharper code template")]
    public sealed class SymbolSupervisor : ISymbolSupervisor
    {
        #region data
        /// <summary>
        /// Serialize writes this byte ahead of the map data, and Deserialize accepts only 0, so
        /// changing the value needs a matching case there.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0;

        /// <summary>
        /// Holds symbols, ids, resolve states and bar build specifications; it is the only state
        /// written by Serialize.
        /// </summary>
        private readonly SymbolsMap _symbolsMap;
        /// <summary>
        /// Built over the manager below, so the two are created together in the constructor and
        /// released together in Dispose.
        /// </summary>
        private readonly SymbolSessionAssociationCache _symbolSessionAssociationCache;
        private readonly ISymbolSessionAssociationManager _symbolSessionAssociationManager;
        private readonly IMonitorMetricReporter _metricReporter;
        #endregion

        /// <summary>
        /// studyFactory and defaultBarBuildSpecification are checked before anything is built,
        /// while metricReporter is checked last, after the map and cache already exist.
        /// </summary>
        public SymbolSupervisor(
            IStudyFactory studyFactory,
            IBarBuildSpecification defaultBarBuildSpecification,
            IMonitorMetricReporter metricReporter)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(studyFactory, "studyFactory");
            QUAREVIAUtils.VerifyArgumentNotNull(defaultBarBuildSpecification, "defaultBarBuildSpecification");

            _symbolsMap = new SymbolsMap(studyFactory, defaultBarBuildSpecification);
            // This single manager instance is shared with the cache and is disposed by this class
            // in Dispose.
            _symbolSessionAssociationManager = studyFactory.GetSymbolSessionAssociationManager();
            _symbolSessionAssociationCache = new SymbolSessionAssociationCache(_symbolSessionAssociationManager);
            _metricReporter = metricReporter.EnsureArgumentNotNull(nameof(metricReporter));
        }

        public IBarBuildSpecification DefaultBarBuildSpecification
        {
            get
            {
                return _symbolsMap.DefaultBarBuildSpecification;
            }
        }

        public int SymbolsCount
        {
            get
            {
                return _symbolsMap.Count;
            }
        }

        /// <summary>
        /// Walks every specification in the map and counts those in InProgress; for states
        /// Resolved, InProgress, InProgress it returns 2.
        /// </summary>
        public int GetSymbolsInProgressCount()
        {
            int symbolsInProgressCount = 0;
            foreach (SymbolSpecification symbolSpecification in _symbolsMap.GetSymbolSpecifications())
            {
                if (symbolSpecification.ResolveState == ResolveState.InProgress)
                {
                    symbolsInProgressCount++;
                }
            }

            return symbolsInProgressCount;
        }

        public ISymbolSessionAssociation GetAssociation(SymbolId symbolId)
        {
            return _symbolSessionAssociationCache.GetAssociation(symbolId);
        }

        /// <summary>
        /// Gives the same result as GetSymbolBarBuildSpecification, since both delegate to the same
        /// map call.
        /// </summary>
        public IBarBuildSpecification GetBarBuildSpecification(SymbolId symbolId)
        {
            return _symbolsMap.GetBarBuildSpecification(symbolId);
        }

        public bool ContainsSymbol(string symbol, IBarBuildSpecification barBuildSpecification)
        {
            return _symbolsMap.ContainsSymbol(symbol, barBuildSpecification);
        }

        public bool ContainsSymbolId(SymbolId symbolId)
        {
            return _symbolsMap.ContainsSymbolId(symbolId);
        }


        /// <summary>
        /// The association-keyed overload reads from the cache, while the parameterless overload
        /// reads every id from the map.
        /// </summary>
        public IEnumerable<SymbolId> GetSymbolIds(Guid associationId)
        {
            return _symbolSessionAssociationCache.GetSymbolIds(associationId);
        }

        public IList<SymbolId> GetSymbolIds()
        {
            return _symbolsMap.GetSymbolIds();
        }

        /// <summary>
        /// Builds a new list on each call, keeping map order; for three ids with states Resolved,
        /// InProgress, Resolved, the result holds the first and third.
        /// </summary>
        public IList<SymbolId> GetResolvedSymbolIds()
        {
            List<SymbolId> resolvedSymbols = new List<SymbolId>();
            foreach (SymbolId symbolId in _symbolsMap.GetSymbolIds())
            {
                if (_symbolsMap.GetSymbolSpecification(symbolId).ResolveState == ResolveState.Resolved)
                {
                    resolvedSymbols.Add(symbolId);
                }
            }

            return resolvedSymbols;
        }

        /// <summary>
        /// Reads map data directly with no leading version byte, unlike Deserialize.
        /// </summary>
        public void DeserializeUnversioned(IBitReader archive)
        {
            _symbolsMap.DeserializeUnversioned(archive);
        }

        public SymbolSpecification GetSymbolSpecification(SymbolId symbolId)
        {
            return _symbolsMap.GetSymbolSpecification(symbolId);
        }

        public IBarBuildSpecification GetSymbolBarBuildSpecification(SymbolId symbolId)
        {
            return _symbolsMap.GetBarBuildSpecification(symbolId);
        }

        public IList<SymbolSpecification> GetSymbolSpecifications()
        {
            return _symbolsMap.GetSymbolSpecifications();
        }

        /// <summary>
        /// Calls the map's versioned read without consuming this class's own version byte, so the
        /// archive must be positioned at the map data.
        /// </summary>
        public void SymbolMapDeserialize(IBitReader archive)
        {
            _symbolsMap.Deserialize(archive);
        }

        #region Symbols
        /// <summary>
        /// Order matters: the map assigns the id, the cache then records that id with its
        /// specification, and only after that is the cache's association looked up and pushed into
        /// the map with the flag set to true.
        /// </summary>
        public SymbolId AddInitialSymbol(string symbol)
        {
            Log.Info("[SymbolSupervisor.AddSymbol] Add symbol \"{0}\".", symbol);
            SymbolSpecification symbolSpecification = SymbolSpecification.CreateInitial(symbol);
            SymbolId symbolId = _symbolsMap.AddSymbol(symbolSpecification);
            _symbolSessionAssociationCache.AddSymbol(symbolId, symbolSpecification);
            _symbolsMap.UpdateBarBuildSpecification(_symbolSessionAssociationCache.GetAssociation(symbolId), symbolId, true);
            return symbolId;
        }

        /// <summary>
        /// Fails verification when the same symbol and bar build pair is already present; only the
        /// map is updated, and the cache is not told about the new id here.
        /// </summary>
        public SymbolId AddSymbolInInitialState(string symbol, IBarBuildSpecification barBuildSpecification)
        {
            Log.Info("[SymbolSupervisor.AddSymbolInInitialState] Add symbol \"{0}\".", symbol);
            QUAREVIAUtils.Verify(!ContainsSymbol(symbol, barBuildSpecification), "The same symbol already exists in the supervisor.");
            return _symbolsMap.AddSymbolInInitialState(symbol, barBuildSpecification);
        }

        public void SwitchToInProgressState(SymbolId symbolId)
        {
            Log.Info("[SymbolSupervisor.SwitchToInProgressState] Switch to in progress state \"{0}\".", symbolId);
            _symbolsMap.SwitchToInProgressState(symbolId);
        }

        /// <summary>
        /// The id is removed from both stores, map first, so neither one keeps the symbol.
        /// </summary>
        public void RemoveSymbol(SymbolId symbolId)
        {
            Log.Info("[SymbolSupervisor.RemoveSymbol] Remove symbol with id \"{0}\".", symbolId);
            _symbolsMap.RemoveSymbol(symbolId);
            _symbolSessionAssociationCache.RemoveSymbol(symbolId);
        }

        /// <summary>
        /// The map is replaced first, and the cache receives the map's stored specification rather
        /// than the argument. The map's boolean result is then passed as the update flag and also
        /// returned to the caller.
        /// </summary>
        public bool ReplaceSymbol(SymbolId symbolId, SymbolSpecification symbolSpecification)
        {
            Log.Info("[SymbolSupervisor.ReplaceSymbol] Replace symbol \"{0}\".", symbolSpecification.FullSymbol);
            bool symbolWasDeserializedAndCouldntBeResolved = _symbolsMap.ReplaceSymbol(symbolId, symbolSpecification);
            _symbolSessionAssociationCache.ReplaceSymbol(symbolId, _symbolsMap.GetSymbolSpecification(symbolId));
            _symbolsMap.UpdateBarBuildSpecification(_symbolSessionAssociationCache.GetAssociation(symbolId), symbolId, symbolWasDeserializedAndCouldntBeResolved);

            return symbolWasDeserializedAndCouldntBeResolved;
        }

        public bool ReplaceBarBuildSpecification(SymbolId symbolId, IBarBuildSpecification newBarBuildSpecification)
        {
            return _symbolsMap.ReplaceBarBuildSpecification(symbolId, newBarBuildSpecification);
        }
        #endregion

        #region SymbolSessionAssociations

        /// <summary>
        /// Added gives the cache access to the map while it builds the association; Modified and
        /// Removed touch only the cache; Undefined leaves everything unchanged. In every case the
        /// result is the cache's lookup for the id after the action.
        /// </summary>
        public ISymbolSessionAssociation SynchronizeSymbolSessionAssociations(Guid associationId, SymbolSessionAssociationActionType actionType)
        {
            switch (actionType)
            {
                case SymbolSessionAssociationActionType.Added:
                    _symbolSessionAssociationCache.AddAssociation(associationId, _symbolsMap);
                    break;
                case SymbolSessionAssociationActionType.Modified:
                    _symbolSessionAssociationCache.ReplaceAssociation(associationId);
                    break;
                case SymbolSessionAssociationActionType.Removed:
                    _symbolSessionAssociationCache.RemoveAssociation(associationId);
                    break;
            }

            return _symbolSessionAssociationCache.GetAssociation(associationId);
        }

        public ISymbolSessionAssociation GetAssociation(Guid associationId)
        {
            return _symbolSessionAssociationCache.GetAssociation(associationId);
        }

        public IEnumerable<Guid> GetSymbolSessionAssociations()
        {
            return _symbolSessionAssociationCache.AssociationIds;
        }

        /// <summary>
        /// Only the map is updated; the association cache is not touched by this call.
        /// </summary>
        public IEnumerable<SymbolId> UpdateCustomSessions(Guid sessionTypeId, bool isCustomSessionDeleted)
        {
            return _symbolsMap.UpdateCustomSessions(sessionTypeId, isCustomSessionDeleted);
        }

        /// <summary>
        /// Like UpdateCustomSessions, this goes to the map alone and returns the map's result
        /// unchanged.
        /// </summary>
        public IEnumerable<SymbolId> UpdateSymbolSessionAssociations(
            ISymbolSessionAssociation symbolSessionAssociation, 
            IEnumerable<SymbolId> associatedSymbols,
            bool isSymbolSessionAssociationDeleted)
        {
            return _symbolsMap.UpdateSymbolSessionAssociations(symbolSessionAssociation, associatedSymbols, isSymbolSessionAssociationDeleted);
        }
        #endregion

        #region Serialize/Deserialize
        /// <summary>
        /// The association cache is not part of the archive; only the version byte and the map data
        /// are written.
        /// </summary>
        public void Serialize(IBitWriter archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);
        }

        /// <summary>
        /// Reads the version byte written by Serialize: 0 reads the map, and any other value fails
        /// verification with the version and type in the message.
        /// </summary>
        public void Deserialize(IBitReader archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            byte serializationVersion = archive.ReadByte();
            switch (serializationVersion)
            {
                case 0:
                    deserializeVersion0(archive);
                    break;
                default:
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.",
                        serializationVersion, typeof(SymbolSupervisor));
                    break;
            }
        }
        #endregion

        /// <summary>
        /// The map and cache are cleared before the shared manager is disposed, so the cache's own
        /// clearing runs while its manager is still alive.
        /// </summary>
        public void Dispose()
        {
            Log.Info("[SymbolSupervisor.Dispose] Start.");
            _symbolsMap.Clear();
            _symbolSessionAssociationCache.Clear();
            _symbolSessionAssociationManager.Dispose();
            Log.Info("[SymbolSupervisor.Dispose] Finish.");
        }

        /// <summary>
        /// Holds the current layout that Serialize writes after the version byte; it must stay
        /// symmetric with deserializeVersion0.
        /// </summary>
        private void serializeRecentVersion(IBitWriter archive)
        {
            _symbolsMap.Serialize(archive);
        }

        /// <summary>
        /// Reads exactly what serializeRecentVersion writes for version 0.
        /// </summary>
        private void deserializeVersion0(IBitReader archive)
        {
            _symbolsMap.Deserialize(archive);
        }
    }
}
