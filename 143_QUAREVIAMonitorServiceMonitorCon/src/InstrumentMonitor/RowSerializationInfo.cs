namespace QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor
{
	using QUAREVIA.Framework.Core.Utility;
	using QUAREVIA.Framework.Domain.DataContract;
	using QUAREVIA.Monitor.Service.MonitorControllerContract;
	using QUAREVIA.Monitor.Service.MonitorController.InstrumentMonitor.VirtualTable;

	/// <summary>
	/// Used to store row info when analytics get serialized.
	/// </summary>
	internal sealed class RowSerializationInfo : IArchiveSerializable
	{
		/// <summary>
		/// Indicates whether row is expanded or collapsed.
		/// </summary>
		public bool IsCollapsed;

		/// <summary>
		/// Indicates whether row is hidden or visible.
		/// </summary>
		public bool IsVisible;

		/// <summary>
		/// Persisted with the other flags; field order here does not matter, only the write order
		/// below.
		/// </summary>
		public bool IsIndicatorVisible;

		/// <summary>
		/// Index of the parent row.
		/// </summary>
		public uint ParentIndex;

		/// <summary>
		/// Row parent.
		/// </summary>
		public RowSerializationInfo Parent;

		/// <summary>
		/// Index of the node in the tree.
		/// </summary>
		public int TreeIndex;

		/// <summary>
		/// Indicator associated with current value.
		/// </summary>
		public StudyIndicatorKey Key;

		/// <summary>
		/// Not serialized; it must be set again after a restore.
		/// </summary>
		public IVirtualTableRow Row;

		#region Serialization

		/// <summary>
		/// Bump together with a new deserialize branch, since the reader rejects any other version.
		/// </summary>
		private const int SERIALIZATION_VERSION = 0;

		/// <summary>
		/// Initializes a new instance of the <see cref="RowSerializationInfo"/> class.
		/// </summary>
		public RowSerializationInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RowSerializationInfo"/> class from <see cref="IBitReader"/>.
		/// </summary>
		public RowSerializationInfo(IBitReader archive)
		{
			Deserialize(archive);
		}

		/// <summary>
		/// Serializes an object of type <see cref="IArchiveSerializable" /> to the <see cref="IBitWriter" />.
		/// </summary>
		/// <param name="archive">Target <see cref="IBitWriter"/>.</param>
		public void Serialize(IBitWriter archive)
		{
			archive.VerifyArgumentNotNull(nameof(archive));
			archive.WriteByte(SERIALIZATION_VERSION);
			serializeRecentVersion(archive);
		}

		/// <summary>
		/// Order must match deserializeVersion0 exactly: three bools, key, parent index, tree
		/// index.
		/// </summary>
		private void serializeRecentVersion(IBitWriter archive)
		{
			archive.WriteBool(this.IsCollapsed);
			archive.WriteBool(this.IsVisible);
			archive.WriteBool(this.IsIndicatorVisible);
			this.Key.Serialize(archive);
			archive.WriteUInt32(this.ParentIndex);
			archive.WriteInt32(this.TreeIndex);
		}

		/// <summary>
		/// Deserializes an object of type <see cref="IArchiveSerializable" /> from the <see cref="IBitReader" />.
		/// </summary>
		/// <param name="archive">Source <see cref="IBitReader"/>.</param>
		public void Deserialize(IBitReader archive)
		{
			archive.VerifyArgumentNotNull(nameof(archive));
			byte version = archive.ReadByte();

			switch (version)
			{
				case SERIALIZATION_VERSION:
					deserializeVersion0(archive);
					break;
				default:
					QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(RowSerializationInfo));
					break;
			}
		}

		private void deserializeVersion0(IBitReader archive)
		{
			IsCollapsed = archive.ReadBool();
			IsVisible = archive.ReadBool();
			IsIndicatorVisible = archive.ReadBool();
			Key = new StudyIndicatorKey(archive);
			ParentIndex = archive.ReadUInt32();
			TreeIndex = archive.ReadInt32();
		}
		#endregion
	}
}
