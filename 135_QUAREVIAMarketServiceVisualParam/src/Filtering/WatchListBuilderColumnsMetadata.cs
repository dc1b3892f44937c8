using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.Service.VisualParametersContract.Filtering {
	/// <summary>
	/// Column and group choices for the watch list builder, limited to Bool, Double and String
	/// columns and ordered by display index, then caption.
	/// </summary>
	public sealed class WatchListBuilderColumnsMetadata {
		#region Construction

		public WatchListBuilderColumnsMetadata(FilteringGroupMetadata metadata) {
			Metadata = metadata.EnsureArgumentNotNull("metadata");
			initializeColumnTypeIdToColumnGroupIdMap();
			// Must run after the map is filled, since the items come from its keys.
			ColumnNameItems = createColumnNameItems();
		}
		#endregion

		#region Public Methods

		public FilteringGroupMetadata Metadata { get; private set; }

		public KeyValuePair<string, string>[] ColumnNameItems { get; private set; }

		/// <summary>
		/// Each item is name to identifier pair of column group, sorted by name.
		/// </summary>
		public KeyValuePair<string, string>[] GetColumnGroupNameItems(KeyValuePair<string, string> columnTypeId) {
			KeyValuePair<string, string>[] items;
			// Group items are built lazily and cached per column type pair; the cache has no lock.
			if (!_columnTypeIdToColumnGroupNameItems.TryGetValue(columnTypeId, out items)) {
				items = createColumnGroupNameItems(columnTypeId);
				_columnTypeIdToColumnGroupNameItems.Add(columnTypeId, items);
			}
			return items;
		}

		/// <summary>
		/// Returns column type id that next different from the previously returned column id for this method. However in case when all in all there are not enough different ids, can return the same column id.<br/>
		/// If there are no columns in the filtering group metadata, this method returns null.
		/// </summary>
		/// <param name="columnIndex">Starts from -1. Index of the previously returned column type id.</param>
		public ColumnId GetNextColumnId(ref int columnIndex) {
			if (ColumnNameItems.Length == 0)
				return null;
			// Wraps around, e.g. with 3 columns indexes go 0, 1, 2, 0; starting at -1 gives 0.
			columnIndex = (columnIndex + 1)%ColumnNameItems.Length;
			KeyValuePair<string, string> columnTypePair = ColumnNameItems[columnIndex];
			KeyValuePair<string, string>[] columnGroups = GetColumnGroupNameItems(columnTypePair);
			// Uses the first group by name, or an empty group id when the column type has none.
			string groupId = columnGroups.Length == 0 ? string.Empty : columnGroups[0].Value;
			return new ColumnId(columnTypePair.Value, groupId);
		}

		public SimpleFilter CreateDefaultSimpleFilter(ColumnId columnId) {
			SimpleFilter filter = new SimpleFilter {IsActive = true, IsInitialized = true};
			Metadata.ResetFilter(columnId, filter);
			return filter;
		}
		#endregion

		#region Implementation

		private KeyValuePair<string, string>[] createColumnNameItems() {
			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
			foreach (KeyValuePair<string, string> pair in _columnTypeIdToColumnGroupIdMap.Keys) {
				list.Add(pair);
			}
			list.Sort(compareColumnTypeItems);
			return list.ToArray();
		}

		private int compareColumnTypeItems(KeyValuePair<string, string> firstItem, KeyValuePair<string, string> secondItem) {
			TreeIndex firstDisplayIndex = Metadata.GetColumnTypeDisplayIndex(firstItem);
			TreeIndex secondDisplayIndex = Metadata.GetColumnTypeDisplayIndex(secondItem);
			int result = firstDisplayIndex.CompareTo(secondDisplayIndex);
			if (result == 0) {
				return compareNameToIdPairByKey(firstItem, secondItem);
			}
			return result;
		}

		private KeyValuePair<string, string>[] createColumnGroupNameItems(KeyValuePair<string, string> columnTypeId) {
			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
			List<string> columnGroupIds;
			if (!_columnTypeIdToColumnGroupIdMap.TryGetValue(columnTypeId, out columnGroupIds))
				return list.ToArray();
			
			foreach (string groupId in columnGroupIds) {
				// Empty group ids mark columns without a group and are not listed as choices.
				if (!string.IsNullOrEmpty(groupId)) {
					string name = Metadata.GetColumnGroupTypeName(columnTypeId, groupId);
					list.Add(new KeyValuePair<string, string>(name, groupId));
				}
			}

			list.Sort(compareNameToIdPairByKey);
			return list.ToArray();
		}
		
		// ReSharper disable ConvertClosureToMethodGroup
		private static int compareNameToIdPairByKey(KeyValuePair<string, string> firstItem, KeyValuePair<string, string> secondItem) {
			// Invariant culture keeps ordering independent of the current UI culture.
			return string.Compare(firstItem.Key, secondItem.Key, StringComparison.InvariantCulture);
		}
		// ReSharper restore ConvertClosureToMethodGroup
		
		/// <summary>
		/// Initializes map of available watch list constraints by watch list constraint type identifier
		/// </summary>
		private void initializeColumnTypeIdToColumnGroupIdMap() {
			foreach (ColumnId columnId in Metadata.ColumnIds) {
				DataType type = Metadata.GetColumnDataType(columnId);
				if (isDataTypeSupported(type)) {
					List<string> columnGroupIds;
					KeyValuePair<string, string> columnTypePair = Metadata.GetColumnTypeNameToIdPair(columnId);
					if (!_columnTypeIdToColumnGroupIdMap.TryGetValue(columnTypePair, out columnGroupIds)) {
						columnGroupIds = new List<string>();
						_columnTypeIdToColumnGroupIdMap.Add(columnTypePair, columnGroupIds);
					}
					// A column type pair collects one group id per column id; ungrouped columns
					// add an empty string.
					columnGroupIds.Add(columnId.GroupTypeId);
				}
			}
		}

		private static bool isDataTypeSupported(DataType dataType) {
			switch (dataType) {
				case DataType.Bool:
				case DataType.Double:
				case DataType.String:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Maps column type id (column type caption, column type identifier) to column group ids. Keys cannot mapped to empty collection.
		/// </summary>
		private readonly Dictionary<KeyValuePair<string, string>, List<string>> _columnTypeIdToColumnGroupIdMap = new Dictionary<KeyValuePair<string, string>, List<string>>();

		/// <summary>
		/// Maps column type id (column type caption, column type identifier) to column groups items (column group name, column group identifier)
		/// </summary>
		private readonly Dictionary<KeyValuePair<string, string>, KeyValuePair<string, string>[]> _columnTypeIdToColumnGroupNameItems = new Dictionary<KeyValuePair<string, string>, KeyValuePair<string, string>[]>();
		#endregion
	}
}
