/*
 * Supplies the column-name and column-group drop-down items for a filter row from the filtering
 * group's metadata. Both lists are built lazily and cached: the name list once, and the group
 * lists once per column type id. UpdateMetadata drops the caches whenever the metadata changes and
 * returns whether it did, so callers know when to refill their controls.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.UI.Controls.ComboBox;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.Filtering;

namespace QUAREVIA.Market.UI.VisualParameters.GridBuilders
{
    using VisualParameters = QUAREVIA.Market.Service.VisualParametersContract.VisualParameters;

    internal sealed class SimpleFilterCyclicFactory
    {
        /// <summary>
        /// Keyed by the column type pair; KeyValuePair compares both strings by value, so equal
        /// pairs share one cached array.
        /// </summary>
        private readonly Dictionary<KeyValuePair<string, string>, object[]> _columnTypeIdToColumnGroupNameComboBoxItems = new Dictionary<KeyValuePair<String, String>, object[]>();
        private FilteringGroupMetadata _metadata;
        private object[] _columnNameComboBoxItems;

        public FilteringGroupMetadata Metadata { get { return _metadata; } }
        public WatchListBuilderColumnsMetadata ColumnsMetadata
        {
            get
            {
                // This is null without metadata; otherwise it is whatever
                // GetOrCreateColumnsMetadata returns for the current metadata.
                return _metadata == null ? null : _metadata.GetOrCreateColumnsMetadata();
            }
        }

        public object[] ColumnNameComboBoxItems
        {
            get
            {
                // Built on the first read; an empty array is cached as well, so the list is
                // rebuilt only after UpdateMetadata resets it.
                _columnNameComboBoxItems = _columnNameComboBoxItems ?? createColumnNameComboBoxItems();
                return _columnNameComboBoxItems;
            }
        }

        public object[] GetColumnGroupNameComboBoxItems(KeyValuePair<string, string> columnTypeId)
        {
            object[] comboBoxItems;
            // Each column type id is built once per metadata, and the result is added on the first
            // request even when it is empty.
            if (!_columnTypeIdToColumnGroupNameComboBoxItems.TryGetValue(columnTypeId, out comboBoxItems))
            {
                comboBoxItems = createColumnGroupNameComboBoxItems(columnTypeId);
                _columnTypeIdToColumnGroupNameComboBoxItems.Add(columnTypeId, comboBoxItems);
            }
            return comboBoxItems;
        }

        public bool UpdateMetadata(VisualParameters visualParameters)
        {
            var metadata = getWatchListBuilderMetadata(visualParameters);
            // Unchanged metadata keeps both caches and reports false.
            if (_metadata == metadata)
            {
                return false;
            }
            _metadata = metadata;
            // New metadata invalidates both caches, which are rebuilt on next use.
            _columnNameComboBoxItems = null;
            _columnTypeIdToColumnGroupNameComboBoxItems.Clear();
            return true;
        }

        private object[] createColumnNameComboBoxItems()
        {
            var result = new List<object>();
            if (ColumnsMetadata == null)
            {
                return result.ToArray();
            }
            TreeIndex previousTreeIndex = null;
            foreach (var pair in ColumnsMetadata.ColumnNameItems)
            {
                // The item shows pair.Key and carries the whole pair as Tag, which
                // SimpleFilterBuilder reads back to build the column id.
                var comboBoxItem = new ComboBoxItem(pair.Key){ Tag = pair };
                var currentTreeIndex = _metadata.GetColumnTypeDisplayIndex(pair);
                if (previousTreeIndex != null)
                {
                    // A separator goes above an item whose level-1 display index differs from the
                    // previous item's. For example, level-1 indexes 0, 0, 1 put one separator
                    // above the third item, and the first item never gets one.
                    if (previousTreeIndex.GetLevelIndex(1) != currentTreeIndex.GetLevelIndex(1))
                    {
                        comboBoxItem.Separator = SeparatorPosition.Top;
                    }
                }
                result.Add(comboBoxItem);
                previousTreeIndex = currentTreeIndex;
            }
            return result.ToArray();
        }

        private object[] createColumnGroupNameComboBoxItems(KeyValuePair<string, string> columnTypeId)
        {
            var result = new List<object>();
            if (ColumnsMetadata == null)
            {
                return result.ToArray();
            }
            foreach (var pair in ColumnsMetadata.GetColumnGroupNameItems(columnTypeId))
            {
                // Group items show the key and carry the value, which SimpleFilterBuilder uses as
                // the group type id.
                result.Add(new ComboBoxItem(pair.Key) { Tag = pair.Value });
            }
            return result.ToArray();
        }

        private static FilteringGroupMetadata getWatchListBuilderMetadata(VisualParameters visualParameters)
        {
            if (visualParameters != null && visualParameters.Filtering != null)
            {
                return visualParameters.Filtering.Metadata;
            }
            return null;
        }
    }
}
