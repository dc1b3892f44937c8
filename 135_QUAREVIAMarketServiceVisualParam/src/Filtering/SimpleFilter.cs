/*
 * A filter condition tied to one column, serialized after its base data with a version byte of 1
 * and an optional ColumnId.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Service.VisualParametersContract.Filtering {
	public sealed class SimpleFilter : ConditionBase {
		#region Public Methods

		public ColumnId ColumnId { get; set; }
		#endregion

		#region Overrides

		public override void Serialize(IBitWriter archive) {
			base.Serialize(archive);
			archive.WriteByte(_serializationVersion);
			bool isColumnIdNotNull = ColumnId != null;
			// A presence flag precedes the ColumnId so a null column can round-trip.
			archive.WriteBool(isColumnIdNotNull);
			if (isColumnIdNotNull) {
				ColumnId.Serialize(archive);
			}
		}

		public override void Deserialize(IBitReader archive) {
			base.Deserialize(archive);
			byte serializationVersion = archive.ReadByte();
			if (serializationVersion == _serializationVersion) {
				// The reader is named for version 1, matching the written constant.
				deserializeVersion1(archive);
			} else {
				QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.",
					serializationVersion, typeof (SimpleFilter));
			}
		}

		public override bool Equals(VisualParametersGroupBase other) {
			return Equals(this, other as SimpleFilter);
		}

		public override object Clone() {
			return Copy(this);
		}
		#endregion

		#region Implementation

		private void deserializeVersion1(IBitReader archive) {
			if (archive.ReadBool()) {
				// When the flag is false ColumnId is not touched, so an instance reused for
				// reading keeps its previous column.
				ColumnId = new ColumnId(archive);
			}
		}

		private const byte _serializationVersion = 1;
		#endregion
	}
}
