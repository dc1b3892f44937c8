/*
 * Identifies a filter column by a required type id and an optional group id, and can be rebuilt
 * from a bit archive. Instances read from an archive take both strings as stored, after a version
 * byte that must equal 0. Equality and hashing both use the two strings, so instances can serve as
 * dictionary keys.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Service.VisualParametersContract.Filtering {
	public sealed class ColumnId {
		#region Construction and Destruction

		public ColumnId(string typeId, string groupTypeId) {
			TypeId = typeId.EnsureArgumentNotNullOrEmpty("typeId");
			// A null group id is stored as an empty string, so ColumnId("x", null) equals
			// ColumnId("x", "").
			GroupTypeId = groupTypeId ?? string.Empty;
		}

		public ColumnId(IBitReader archive) {
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			deserialize(archive);
		}
		#endregion

		#region Public Methods

		public string TypeId { get; private set; }

		public string GroupTypeId { get; private set; }

		public void Serialize(IBitWriter archive) {
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			// The constructor that reads an archive expects these three values in this same order,
			// version byte first.
			archive.WriteByte(_serializationVersion);
			archive.WriteNullableString(TypeId);
			archive.WriteNullableString(GroupTypeId);
		}
		#endregion

		#region Overrides

		public override bool Equals(object obj) {
			ColumnId other = obj as ColumnId;
			if (other == null)
				return false;
			if (ReferenceEquals(this, other))
				return true;
			return TypeId == other.TypeId && GroupTypeId == other.GroupTypeId;
		}

		public override int GetHashCode() {
			return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, TypeId), GroupTypeId);
		}
		#endregion

		#region Implementation

		private void deserialize(IBitReader archive) {
			byte serializationVersion = archive.ReadByte();
			if (serializationVersion == _serializationVersion) {
				deserializeVersion0(archive);
			} else {
				QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.",
					serializationVersion, typeof (ColumnId));
			}
		}

		private void deserializeVersion0(IBitReader archive) {
			// Values come straight from the archive without the other constructor's checks, so
			// either string may be null here.
			TypeId = archive.ReadNullableString();
			GroupTypeId = archive.ReadNullableString();
		}

		private const byte _serializationVersion = 0;
		#endregion
	}
}
