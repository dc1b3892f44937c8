/*
 * Pairs a ColumnTypeId with optional visual parameters and an optional custom name, and writes
 * itself to a bit archive and reads itself back. Serialize always writes the newest layout,
 * version 2. Deserialize switches on the leading version byte, so archives written as version 0 or
 * 1 still load.
 */
#region using

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.VisualParametersContract;

#endregion

namespace QUAREVIA.Market.Service.ColumnManagerContract.Column
{
	#region ColumnData

	public sealed class ColumnData : IArchiveSerializable
	{
		#region Public members

		public ColumnData(ColumnTypeId typeId, VisualParameters visualParameters, string customName = null)
		{
			TypeId = QUAREVIAUtils.EnsureArgumentNotNull(typeId, "typeId");
			VisualParameters = visualParameters;
			CustomName = customName;
		}

		/// <summary>
		/// Builds the column wholly from the archive, so the null check that the other constructor
		/// applies to typeId is not made here.
		/// </summary>
		public ColumnData(IBitReader archive)
		{
			Deserialize(archive);
		}

		public ColumnTypeId TypeId { get; private set; }
		public VisualParameters VisualParameters { get; private set; }
		public string CustomName { get; private set; }

		#endregion

		#region Implementation of IArchiveSerializable

		public void Serialize(IBitWriter archive)
		{
			archive.WriteByte(SERIALIZATION_VERSION);
			TypeId.Serialize(archive);
			// A flag comes before the visual parameters, so a null value is written as a false
			// flag alone and read back as null.
			bool isVisualParametersNotNull = VisualParameters != null;
			archive.WriteBool(isVisualParametersNotNull);
			if (isVisualParametersNotNull)
				VisualParameters.Serialize(archive);

			ArchiveUtils.WriteNullableString(archive, CustomName);
		}

		public void Deserialize(IBitReader archive)
		{
			byte version = archive.ReadByte();
			switch (version)
			{
				case 0:
					deserializeVersion0(archive);
					break;
				case 1:
					deserializeVersion1(archive);
					break;
				case SERIALIZATION_VERSION:
					deserializeVersion2(archive);
					break;
				default:
					QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(ColumnData));
					break;
			}
		}

		#endregion

		#region Private members

		/// <summary>
		/// Reads the version-1 layout, then realigns the reader, which version-0 archives need
		/// before any data that follows.
		/// </summary>
		private void deserializeVersion0(IBitReader archive)
		{
			deserializeVersion1(archive);
			archive.Align();    // Was a bug - column id deserialized partially.
		}

		private void deserializeVersion1(IBitReader archive)
		{
			TypeId = new ColumnTypeId(archive);
			bool isVisualParametersNotNull = archive.ReadBool();
			if (isVisualParametersNotNull)
			{
				var visualParameters = new VisualParameters();
				visualParameters.Deserialize(archive);
				VisualParameters = visualParameters;
			}
		}

		/// <summary>
		/// Layout 2 is layout 1 followed by the nullable custom name; archives read as versions 0
		/// or 1 leave CustomName null.
		/// </summary>
		private void deserializeVersion2(IBitReader archive)
		{
			deserializeVersion1(archive);
			CustomName = ArchiveUtils.ReadNullableString(archive);
		}

		private const byte SERIALIZATION_VERSION = 2;

		#endregion
	}

	#endregion
}
