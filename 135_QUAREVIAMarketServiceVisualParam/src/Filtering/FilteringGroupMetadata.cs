using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.VisualParametersContract.Filtering {
	/// <summary>
	/// Lookup data for filterable columns: captions, data types, display order and existing watch
	/// list names. Built once in the constructor from the given maps.
	/// </summary>
	public sealed class FilteringGroupMetadata {
		#region Construction and Destruction

		/// <summary>
		/// Constructs filtering group metadata.
		/// </summary>
		/// <param name="columnTypeMetadataMap">Meta data for each column.<br/>
		/// Caption name specifies column name, identifier name specifies column type id that can be null. All column ids are specified in the map keys.
		/// </param>
		/// <param name="columnDataTypes">Data types for columns</param>
		/// <param name="availableWatchListNames">Names of available watch lists.</param>
		public FilteringGroupMetadata(IDictionary<ColumnId, ColumnTypeMetadata> columnTypeMetadataMap,
			IDictionary<ColumnId, DataType> columnDataTypes,
			IEnumerable<string> availableWatchListNames) {
			// Null maps become empty, so lookups report unsupported columns rather than failing on
			// null.
			_columnTypeMetadataMap = columnTypeMetadataMap ?? new Dictionary<ColumnId, ColumnTypeMetadata>();
			_columnDataTypes = columnDataTypes ?? new Dictionary<ColumnId, DataType>();
			initializeMaps();
			initializeAvailableWatchListNames(availableWatchListNames);
		}
		#endregion
		
		#region Constraint builder specific Methods

		/// <summary>
		/// Races may build the columns metadata twice; the last one assigned is kept.
		/// </summary>
		public WatchListBuilderColumnsMetadata GetOrCreateColumnsMetadata() {
			// thread safety is not critical here as we don't mind regeneration - so don't need lock
			_columnsMetadata = _columnsMetadata ?? new WatchListBuilderColumnsMetadata(this);
			return _columnsMetadata;
		}
		#endregion

		#region Public Methods

		public bool ValidateWatchListName(ref string proposedWatchListName, string validWatchListName = null) {
			return NamingUtils.ValidateName(ref proposedWatchListName, validWatchListName, _availableWatchListNames);
		}

		/// <summary>
		/// Column ids that are supported by watch list filtering
		/// </summary>
		public IEnumerable<ColumnId> ColumnIds {
			get { return _columnIds; }
		}

		/// <summary>
		/// Gets pair of column type name, column type id. Column type's name cannot be empty.<br/>
		/// Throws QUAREVIAArgumentException if column type id is not supported and returns an empty pair if the argument is null.
		/// </summary>
		public KeyValuePair<string, string> GetColumnTypeNameToIdPair(ColumnId columnId) {
			// A null id yields a pair whose key and value are both null.
			if (columnId == null)
				return new KeyValuePair<string, string>();
			ColumnTypeMetadata metadata;
			QUAREVIAUtils.Verify(_columnTypeMetadataMap.TryGetValue(columnId, out metadata) && metadata != null,
				"Metadata of a column's type does not exist for the provided column type id.");
			return new KeyValuePair<string, string>(metadata.Caption, columnId.TypeId);
		}

		/// <summary>
		/// Gets column type's display index by the pair of column type name, columnu type id. Column type's name cannot be empty.<br/>
		/// Throws QUAREVIAArgumentException if column type id is not supported.
		/// </summary>
		public TreeIndex GetColumnTypeDisplayIndex(KeyValuePair<string, string> columnTypeId) {
			ColumnTypeMetadata metadata;
			QUAREVIAUtils.Verify(_columnTypeNameToIdPairMetadataMap.TryGetValue(columnTypeId, out metadata) && metadata != null,
				"Metadata of a column's type does not exist for the provided column type id.");
			return metadata.DisplayIndex;
		}

		/// <summary>
		/// Gets name of the column group that the specified id belongs to.<br/>
		/// Throws QUAREVIAArgumentException if the provided column type id/column group id is not supported.
		/// </summary>
		public string GetColumnGroupTypeName(KeyValuePair<string, string> columnTypeKey, string columnGroupId) {
			// Linear scan; a match needs type id, group id and caption all equal.
			foreach (KeyValuePair<ColumnId, ColumnTypeMetadata> pair in _columnTypeMetadataMap) {
				if (pair.Key.TypeId == columnTypeKey.Value && pair.Key.GroupTypeId == columnGroupId &&
					pair.Value.Caption == columnTypeKey.Key)
					return pair.Value.GroupCaption;
			}

			QUAREVIAUtils.Verify(false, "Column group name is not found for {0}-{1}, {2}.", columnTypeKey.Value, columnTypeKey.Key, columnGroupId);
			return null;
		}
		#endregion
		
		#region Filtering specific Public Methods

		/// <summary>
		/// Gets column data type.
		/// Returns DataType.None if column id is not supported or is null.
		/// </summary>
		public DataType GetColumnDataType(ColumnId columnId) {
			DataType dataType;
			if (columnId == null || !_columnDataTypes.TryGetValue(columnId, out dataType)) {
				dataType = DataType.None;
			}
			return dataType;
		}

		public void ResetGroup(FilteringGroup group) {
			QUAREVIAUtils.VerifyArgumentNotNull(group, "group");
			group.IsInitialized = true;
			group.GroupOperator = FilteringGroupOperator.FilterWhenAllFiltersMatch;
		}

		public void CleanGroup(FilteringGroup group) {
			if (group == null)
				return;
			// Iterates over a copy because filters are removed from the group's list during the
			// loop.
			foreach (SimpleFilter filter in new List<SimpleFilter>(group.Filters)) {
				if (!_columnIds.Contains(filter.ColumnId)) {
					group.Filters.Remove(filter);
				}
			}
		}

		public void ResetFilter(ColumnId columnId, SimpleFilter filter) {
			QUAREVIAUtils.VerifyArgumentNotNull(filter, "filter");
			DataType dataType = GetColumnDataType(columnId);
			filter.ColumnId = columnId;
			filter.IsInitialized = true;
			filter.Operator = GetDefaultConditionOperator(dataType);
			string defaultParameter = GetDefaultParameter(dataType);
			// Every parameter slot gets the same default, e.g. "0" for Double columns.
			for (int i = 0; i < filter.Parameters.Length; i++) {
				filter.Parameters[i] = defaultParameter;
			}
		}

		public static ConditionOperator GetDefaultConditionOperator(DataType dataType) {
			switch (dataType) {
				case DataType.Double:
					return ConditionOperator.GreaterThan;
				case DataType.Bool:
					return ConditionOperator.IsTrue;
				case DataType.String:
					return ConditionOperator.HasValue;
				default:
					// Any unlisted data type, including None, defaults to HasValue.
					return ConditionOperator.HasValue;
			}
		}

		public static string GetDefaultParameter(DataType dataType) {
			return dataType == DataType.Double ? "0" : string.Empty;
		}
		#endregion

		#region Implementation

		/// <summary>
		/// Initializes named values map.<br/>
		/// This map is used to convert user friendly names to column type id that various components use.
		/// </summary>
		private void initializeMaps() {
			_columnIds.Clear();
			_columnTypeNameToIdPairMetadataMap.Clear();
			foreach (KeyValuePair<ColumnId, ColumnTypeMetadata> pair in _columnTypeMetadataMap) {
				string name = pair.Key.TypeId;
				ColumnTypeMetadata columnTypeMetadata = pair.Value;
				// Columns with null metadata are left out of ColumnIds and the caption map, so
				// filters on them are dropped by CleanGroup.
				if (columnTypeMetadata != null) {
					KeyValuePair<string, string> key = new KeyValuePair<string, string>(columnTypeMetadata.Caption, name);
					// Duplicate caption and type id pairs keep the first metadata; the column id
					// is still added.
					if (!_columnTypeNameToIdPairMetadataMap.ContainsKey(key)) {
						_columnTypeNameToIdPairMetadataMap.Add(key, columnTypeMetadata);
					}
					_columnIds.Add(pair.Key);
				}
			}
		}

		/// <summary>
		/// Names that fail validation are dropped; validated names may be altered by
		/// ValidateWatchListName before being stored.
		/// </summary>
		private void initializeAvailableWatchListNames(IEnumerable<string> watchListNames) {
			_availableWatchListNames = new List<string>();
			if (watchListNames.IsEmpty())
				return;
			foreach (string name in watchListNames) {
				string testName = name;
				// Each name is checked against the names kept so far, so later duplicates can be
				// rejected or altered.
				if(ValidateWatchListName(ref testName, null))
					_availableWatchListNames.Add(testName);
			}
		}

		private IList<string> _availableWatchListNames;
		private WatchListBuilderColumnsMetadata _columnsMetadata;
		private readonly IList<ColumnId> _columnIds = new List<ColumnId>();
		private readonly IDictionary<KeyValuePair<string, string>, ColumnTypeMetadata> _columnTypeNameToIdPairMetadataMap = new Dictionary<KeyValuePair<string, string>, ColumnTypeMetadata>();
		private readonly IDictionary<ColumnId, ColumnTypeMetadata> _columnTypeMetadataMap;
		private readonly IDictionary<ColumnId, DataType> _columnDataTypes;
		#endregion
	}
}
