using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.StudyManagerSupervisor
{
	/// <summary>
	/// Manages study managers as a map SymbolId -> ChartId -> StudyManager.
	/// Supports Serialize and Deserialize operations.
	/// </summary>
	internal sealed class StudyManagersMap
    {
        /// <summary>
        /// Receives the two parts of a map key and returns whether that entry should be included.
        /// </summary>
        private delegate bool StudyManagerSearchPredicate(SymbolId symbolId, ChartId chartId);
        /// <summary>
        /// Written as the first byte of the archive. Deserialize rejects any other value.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0;
		
		/// <summary>
		/// The key is the symbol id and chart id pair, so each pair holds at most one study
		/// manager.
		/// </summary>
		private readonly IDictionary<TypedPair<SymbolId,ChartId>, IStudyManager> _studyManagers;
        private readonly IDelayedSynchronizationStudyManagerFactory _delayedSynchronizationStudyManagerFactory;
	    private readonly ChartsMap _chartsMap;

        /// <summary>
        /// Creates new object.
        /// </summary>
        /// <param name="delayedSynchronizationStudyManagerFactory">
        /// Object which can create delayed synchronization study manager object for each set of symbol id and chart id.
        /// </param>
        /// <param name="chartsMap">Map which contains chart specifications for each chart id.</param>
        public StudyManagersMap(IDelayedSynchronizationStudyManagerFactory delayedSynchronizationStudyManagerFactory, ChartsMap chartsMap)
		{
			_delayedSynchronizationStudyManagerFactory = delayedSynchronizationStudyManagerFactory;
			_chartsMap = chartsMap;
			_studyManagers = new Dictionary<TypedPair<SymbolId,ChartId>, IStudyManager>();
		}

        /// <summary>
        /// Returns a collection of all study managers.
        /// </summary>
	    public ICollection<IStudyManager> StudyManagers
        {
            get { return _studyManagers.Values; }
        }

        /// <summary>
        /// Returns count of the study managers in the map.
        /// </summary>
	    public int Count
        {
            get { return _studyManagers.Count; }
        }

        /// <summary>
		/// Searches study manager collection for study manager with the specified symbol id and chart id.
		/// </summary>
        /// <param name="symbolId">Symbol id which tags study manager object.</param>
        /// <param name="chartId">Chart id which tags study manager object.</param>
        /// <returns>true if the map contains a study manager object with the specified symbol and chart ids; otherwise false. </returns>
        public bool Contains(SymbolId symbolId, ChartId chartId)
		{
            return _studyManagers.ContainsKey(new TypedPair<SymbolId, ChartId>(symbolId, chartId));
		}

        /// <summary>
        /// Searches study manager collection for specific study manager instance.
        /// </summary>
        /// <param name="studyManager">Study manager instance to search in this collection</param>
        /// <returns>true if the map contains the specified study manager instance; otherwise false. </returns>
        public bool Contains(IStudyManager studyManager)
        {
            foreach (IStudyManager tempStudyManager in _studyManagers.Values)
            {
                if (studyManager == tempStudyManager)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds study manager object to the map.
        /// </summary>
        /// <param name="symbolId">Symbol id which will tag study manager.</param>
        /// <param name="chartId">Chart id which will tag study manager.</param>
        /// <param name="studyManager">Represents a study manager object which will be added.</param>
        public void Add(SymbolId symbolId, ChartId chartId, IStudyManager studyManager)
        {
            // Only the same manager instance is checked here. A duplicate symbol and chart key
            // makes Dictionary.Add throw ArgumentException.
            QUAREVIAUtils.Verify(!Contains(studyManager), "The specified study manager already exists in the map.");
            _studyManagers.Add(new TypedPair<SymbolId, ChartId>(symbolId, chartId), studyManager);
        }

        /// <summary>
        /// Removes the study manager object from the map and releases it resources.
        /// </summary>
        /// <param name="studyManager">Represents a study manager object which will be removed.</param>
        public void Remove(IStudyManager studyManager)
        {
            foreach (KeyValuePair<TypedPair<SymbolId, ChartId>, IStudyManager> keyValueElement in _studyManagers)
            {
                if (studyManager == keyValueElement.Value)
                {
                    // The return comes right after the removal because changing the dictionary
                    // while enumerating it would make the enumerator throw.
                    remove(keyValueElement.Key.First, keyValueElement.Key.Second);
                    return;
                }
            }

            QUAREVIAUtils.Verify(false, "The map doesn't contain the specified study manager.");
        }

        /// <summary>
        /// Returns study manager with specified symbol and chart id if such exists in map.
        /// </summary>
        /// <param name="symbolId">The Symbol id.</param>
        /// <param name="chartId">The Chart id.</param>
        /// <returns>Study manager with specified symbol and chart id.</returns>
	    public IStudyManager GetStudyManager(SymbolId symbolId, ChartId chartId)
        {
            IStudyManager studyManager;
            _studyManagers.TryGetValue(new TypedPair<SymbolId, ChartId>(symbolId, chartId), out studyManager);
            // Returns null when there is no entry for the pair.
            return studyManager;
        }

        /// <summary>
        /// Returns the chart id which corresponds to the specified study manager.
        /// </summary>
        /// <param name="studyManager">The Study manager.</param>
        /// <returns>chart id which corresponds to the specified study manager</returns>
        public ChartId GetCorrespondedChartId(IStudyManager studyManager)
        {
            foreach (KeyValuePair<TypedPair<SymbolId, ChartId>, IStudyManager> keyValueElement in _studyManagers)
            {
                if (studyManager == keyValueElement.Value)
                {
                    return keyValueElement.Key.Second;
                }
            }

            QUAREVIAUtils.Verify(false, "The map doesn't contain the specified study manager.");
            // This is reached only if Verify does not throw.
            return null;
        }

        /// <summary>
        /// Finds all study managers by specified symbol id.
        /// </summary>
        /// <param name="symbolId">Symbol id which is used as search filter.</param>
        /// <returns>Collection of the found study manager objects.</returns>
	    public ICollection<IStudyManager> FindAll(SymbolId symbolId)
	    {
	        return findAll(delegate(SymbolId studyManagerSymbolId, ChartId studyManagerChartId)
	            {return Equals(studyManagerSymbolId, symbolId);});
	    }

	    /// <summary>
        /// Finds all study managers by specified chart id.
        /// </summary>
        /// <param name="chartId">Chart id which is used as search filter.</param>
        /// <returns>Collection of the found study manager objects.</returns>
        public ICollection<IStudyManager> FindAll(ChartId chartId)
        {
            return findAll(delegate(SymbolId studyManagerSymbolId, ChartId studyManagerChartId)
                { return Equals(studyManagerChartId, chartId); });
        }

        /// <summary>
        /// Releases resources of each study manager.
        /// </summary>
	    public void Clear()
        {
            foreach (IStudyManager studyManager in _studyManagers.Values)
            {
                // Each manager is disposed before the dictionary is emptied, so the map owns every
                // manager it holds.
                studyManager.Dispose();
            }
            _studyManagers.Clear();
        }

        /// <summary>
        /// Serializes object into the archive.
        /// </summary>
        /// <param name="archive">Used to write bits of information.</param>
        public void Serialize(IBitWriter archive)
        {
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);
        }

        /// <summary>
        /// Deserializes object from the archive.
        /// </summary>
        /// <param name="archive">Used to read bits of information.</param>
        public void Deserialize(IBitReader archive)
        {
            // Existing managers are disposed before reading, so a failed read leaves the map empty
            // or partly filled.
            Clear();
            byte version = archive.ReadByte();
            if (version == SERIALIZATION_VERSION)
            {
                deserializeVersion0(archive);
            }
            else
            {
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
            }
        }
       
		private void remove(SymbolId symbolId, ChartId chartId)
		{
            IStudyManager studyManagerToRemove;
            if (_studyManagers.TryGetValue(new TypedPair<SymbolId, ChartId>(symbolId, chartId), out studyManagerToRemove))
            {
                // The entry is removed before Dispose runs, so the disposed manager cannot be
                // reached through the map.
                _studyManagers.Remove(new TypedPair<SymbolId, ChartId>(symbolId, chartId));
                studyManagerToRemove.Dispose();
            }
		}

        private IList<IStudyManager> findAll(StudyManagerSearchPredicate predicate)
        {
            IList<IStudyManager> foundManagers = new List<IStudyManager>();
            foreach (KeyValuePair<TypedPair<SymbolId, ChartId>, IStudyManager> keyValueElement in _studyManagers)
            {
                if (predicate(keyValueElement.Key.First, keyValueElement.Key.Second))
                {
                    foundManagers.Add(keyValueElement.Value);
                }
            }

            return foundManagers;
        }

        private void serializeRecentVersion(IBitWriter archive)
        {
            // The layout is an Int32 count, then for each entry the symbol id, the chart id and
            // the study manager. deserializeVersion0 reads the fields in this exact order.
            ArchiveUtils.WriteInt32(archive, _studyManagers.Count);
            foreach (KeyValuePair<TypedPair<SymbolId, ChartId>, IStudyManager> studyManagerElement in _studyManagers)
            {
                studyManagerElement.Key.First.Serialize(archive);
                studyManagerElement.Key.Second.Serialize(archive);
                var delayedSynchronizationStudyManager = studyManagerElement.Value;
                _delayedSynchronizationStudyManagerFactory.SerializeStudyManager(archive, delayedSynchronizationStudyManager, StudyPositionSerializer.Instance);
            }
        }

        private void deserializeVersion0(IBitReader archive)
        {
            int mapSize = ArchiveUtils.ReadInt32(archive);
		    // Chart ids are read once, before the loop, and each deserialized chart id is checked
		    // against this list.
		    IList<ChartId> chartIds = _chartsMap.GetChartIds();
			for (int i = 0; i < mapSize; ++i)
            {
                // Keys are read before the study manager data, in the same order they were
                // written.
                SymbolId symbolId = new SymbolId(archive);
                ChartId chartId = new ChartId(archive);

                // map may not contain chart specification, because it can be removed from chart map while charts are deserialized
                if (chartIds.Contains(chartId))
                {
                    IStudyManager template = _chartsMap.GetChartTemplate(chartId);
                    IChartSpecification chartSpecification = _chartsMap.GetChartSpecification(chartId);
                    var studyManager = _delayedSynchronizationStudyManagerFactory.DeserializeStudyManager(archive, StudyPositionSerializer.Instance, template, chartSpecification);
                    // A duplicate key in the archive makes Dictionary.Add throw and stops the
                    // read.
                    _studyManagers.Add(new TypedPair<SymbolId, ChartId>(symbolId, chartId), studyManager);
                }
                else
                {
                    try
                    {
                        // should be read, to move stream cursor to a correct position, but study manager will not be used, because there is no chart specification and template study manager
                        _delayedSynchronizationStudyManagerFactory.CreateStudyManagerDeserializationData(archive, StudyPositionSerializer.Instance);
                    }
                    catch (System.Exception exception)
                    {
                        // After this failure the stream position is uncertain, yet the loop still
                        // goes on to read the next entries.
                        Log.Warn(exception, "[StudyManagersMap.deserializeVersion0] Error occurred during deserialization of study manager. It will not be added. SymbolId {0}, ChartId {1}.", symbolId, chartId);
                    }
                }
            }
        }
	}
}
