/*
 * Holds a list of simple filters, how they combine and a caption, and round-trips these through a
 * bit archive. Metadata is attached separately and is never serialized. It drives creation of
 * default filters, and a stored cursor makes repeated default filters rotate through the available
 * columns.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Service.VisualParametersContract.Filtering {
	public sealed class FilteringGroup : VisualParametersGroupBase {
		#region Properties

		public string Caption { get; set; }

		public IList<SimpleFilter> Filters {
			get { return _filters; }
		}

		public FilteringGroupMetadata Metadata {
			get { return _metadata; }
			set {
				if (_metadata == value)
					return;
				_metadata = value;
				// A new metadata object has its own column list, so the rotation restarts at its
				// first column.
				_columnIndexForDefaultFilter = -1;
			}
		}

		public FilteringGroupOperator GroupOperator { get; set; }
		#endregion

		#region Public Methods

		/// <summary>
		/// Creates default simple filter.
		/// </summary>
		public SimpleFilter CreateDefaultSimpleFilter(ColumnId columnId = null) {
			if (Metadata == null)
				return new SimpleFilter();

			WatchListBuilderColumnsMetadata columnsMetadata = Metadata.GetOrCreateColumnsMetadata();
			// The cursor is updated through ref; with three columns it goes -1, 0, 1, 2, 0 across
			// calls.
			columnId = columnId ?? columnsMetadata.GetNextColumnId(ref _columnIndexForDefaultFilter);
			return columnsMetadata.CreateDefaultSimpleFilter(columnId);
		}

		public static void CopyMetadata(VisualParameters source, VisualParameters destination) {
			if (source.Filtering != null && source.Filtering.Metadata != null && destination.Filtering != null) {
				// Only the reference is shared, and only when both sides have a filtering group.
				destination.Filtering.Metadata = source.Filtering.Metadata;
			}
		}

		#endregion

		#region Overrides

		public override bool IsEmpty {
			get { return Filters.Count == 0; }
		}
		
		public override void Serialize(IBitWriter archive) {
			base.Serialize(archive);
			archive.WriteByte(_serializationVersion);
			archive.WriteByte((byte)GroupOperator);
			archive.WriteNullableString(Caption);
			// Metadata is not written, so a deserialized group needs it assigned again, for
			// example through CopyMetadata.
			archive.WriteListOfT(Filters);
		}

		public override void Deserialize(IBitReader archive) {
			base.Deserialize(archive);
			byte serializationVersion = archive.ReadByte();
			if (serializationVersion == _serializationVersion) {
				deserializeVersion0(archive);
			} else {
				QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.",
					serializationVersion, typeof (FilteringGroup));
			}
		}

		public override bool Equals(VisualParametersGroupBase other) {
			FilteringGroup group = other as FilteringGroup;
			// Groups with different metadata objects are never equal, even with identical filters.
			if (group == null || !ReferenceEquals(Metadata, group.Metadata))
				return false;
			return Equals(this, group);
		}

		public override int GetHashCode() {
			return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, base.GetHashCode()), Metadata);
		}

		public override object Clone() {
			FilteringGroup copy = Copy(this);
			copy._metadata = _metadata;
			// Fields are set directly, bypassing the setter's reset, so the copy continues the
			// same rotation.
			copy._columnIndexForDefaultFilter = _columnIndexForDefaultFilter;
			return copy;
		}
		#endregion

		#region Implementation

		private void deserializeVersion0(IBitReader archive) {
			GroupOperator = (FilteringGroupOperator) archive.ReadByte();
			Caption = archive.ReadNullableString();
			// Clearing first makes deserializing into a used instance replace its filters rather
			// than append to them.
			_filters.Clear();
			_filters.AddRange(archive.ReadListOfT<SimpleFilter>());
		}

		private const byte _serializationVersion = 0;

		private FilteringGroupMetadata _metadata;
		private readonly List<SimpleFilter> _filters = new List<SimpleFilter>();
		private int _columnIndexForDefaultFilter = -1;
		#endregion
	}
}
