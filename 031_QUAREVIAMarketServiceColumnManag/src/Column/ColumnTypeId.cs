/*
 * Identifies a column by a ColumnType plus a key whose runtime type follows that type: a label
 * string for data labels, a TradingEntityType, a UserValueType or an OrderEntityType. Identifiers
 * come from the factory methods or from a bit archive. They compare by value, so they can serve as
 * dictionary keys, and they serialize as version 1, with a separate reader kept for version 0.
 */
#region using

using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

#endregion

namespace QUAREVIA.Market.Service.ColumnManagerContract.Column
{
	#region ColumnTypeId

	public sealed class ColumnTypeId
	{
		private const byte SERIALIZATION_VERSION = 1;

		#region Public Static readonly

		/// <summary>
		/// Predefined data-label identifiers, each built by CreateDataLabelId from a fixed label
		/// string.
		/// </summary>
		public static readonly ColumnTypeId PRICE_LABEL_TYPE_ID = CreateDataLabelId("4E45F15F-2544-4FED-B3FC-E25D2D3C7497");
		public static readonly ColumnTypeId PRICE_NC_LABEL_TYPE_ID = CreateDataLabelId("72527A98-8B6F-4420-AFA9-302A81EC11E9");
		public static readonly ColumnTypeId GROUPED_VOLUME_LABEL_TYPE_ID = CreateDataLabelId("GroupedTradeVolume");

		#endregion

		/// <summary>
		/// The version byte selects the reader; both versions read the same type byte and key
		/// layout, except for order columns.
		/// </summary>
		public ColumnTypeId(IBitReader archive)
		{
			QUAREVIAUtils.EnsureArgumentNotNull(archive, "archive");
			byte version = archive.ReadByte();
			switch (version)
			{
				case 0:
					deserializeVersion0(archive);
					break;
				case SERIALIZATION_VERSION:
					deserializeVersion1(archive);
					break;
				default:
					QUAREVIAUtils.Verify(false, "Not supported serialization version of the ColumnTypeId: {0}", version);
					break;
			}
		}

		public ColumnType ColumnType { get; private set; }

		/// <summary>
		/// The key is returned by a plain cast, so T must match the key type for ColumnType, such
		/// as TradingEntityType for a trading column; a mismatch throws InvalidCastException.
		/// </summary>
		public T GetColumnKey<T>()
		{
			return (T)_columnKey;
		}

		#region Factory methods

		public static ColumnTypeId CreateDataLabelId(string labelName)
		{
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(labelName, "labelName");
			return new ColumnTypeId(ColumnType.DataLabelColumn, labelName);
		}

		public static ColumnTypeId CreateTradingColumnId(TradingEntityType entityType)
		{
			return new ColumnTypeId(ColumnType.TradingColumn, entityType);
		}

		public static ColumnTypeId CreateOrderColumnId(OrderEntityType orderEntityType)
		{
			return new ColumnTypeId(ColumnType.OrderColumn, orderEntityType);
		}

		public static ColumnTypeId CreateOrderColumnId(string entityTypeName)
		{
			return CreateOrderColumnId(new OrderEntityType(entityTypeName));
		}

		public static ColumnTypeId CreateUserValueColumnId(UserValueType userValueType)
		{
			return new ColumnTypeId(ColumnType.UserValueColumn, userValueType);
		}

		/// <summary>
		/// Private, so outside code gets identifiers only from the factories or from an archive,
		/// and these keep the key type matched to ColumnType as the casts in Serialize require.
		/// </summary>
		private ColumnTypeId(ColumnType columnType, object columnKey)
		{
			ColumnType = columnType;
			_columnKey = columnKey;
		}

		#endregion

		#region Serialization

		public void Serialize(IBitWriter archive)
		{
			QUAREVIAUtils.EnsureArgumentNotNull(archive, "archive");

			// Layout after the version: a ColumnType byte, then the key as a string, as an Int32
			// enum value or as an OrderEntityType archive.
			archive.WriteByte(SERIALIZATION_VERSION);

			archive.WriteByte((byte)ColumnType);

			switch (ColumnType)
			{
				case ColumnType.DataLabelColumn:
					archive.WriteString((string)_columnKey);
					break;
				case ColumnType.TradingColumn:
					ArchiveUtils.WriteInt32(archive, (int)((TradingEntityType)_columnKey));
					break;
				case ColumnType.UserValueColumn:
					ArchiveUtils.WriteInt32(archive, (int)((UserValueType)_columnKey));
					break;
				case ColumnType.OrderColumn:
					((OrderEntityType)_columnKey).Serialize(archive);
					break;
				default:
					QUAREVIAUtils.Verify(false, "Serialization is not supported for column type: {0}", ColumnType);
					break;
			}
		}

		/// <summary>
		/// Version 0 stored an order column as an Int32 1-based position in OrderEntityType's
		/// static list, so 1 maps to GatewayOrderId; other kinds are read as in version 1.
		/// </summary>
		private void deserializeVersion0(IBitReader archive)
		{
			byte columnTypeByte = archive.ReadByte();
			ColumnType = (ColumnType)columnTypeByte;

			switch (ColumnType)
			{
				case ColumnType.DataLabelColumn:
					_columnKey = archive.ReadString();
					break;
				case ColumnType.TradingColumn:
					_columnKey = (TradingEntityType)ArchiveUtils.ReadInt32(archive);
					break;
				case ColumnType.UserValueColumn:
					_columnKey = (UserValueType)ArchiveUtils.ReadInt32(archive);
					break;
				case ColumnType.OrderColumn:
					int index = ArchiveUtils.ReadInt32(archive);
					_columnKey = OrderEntityType.CreateFromOldArchiveVersion(index);
					break;
				default:
					QUAREVIAUtils.Verify(false, "Deserialization is not supported for column type: {0}", ColumnType);
					break;
			}
		}

		private void deserializeVersion1(IBitReader archive)
		{
			byte columnTypeByte = archive.ReadByte();
			ColumnType = (ColumnType)columnTypeByte;

			switch (ColumnType)
			{
				case ColumnType.DataLabelColumn:
					_columnKey = archive.ReadString();
					break;
				case ColumnType.TradingColumn:
					_columnKey = (TradingEntityType)ArchiveUtils.ReadInt32(archive);
					break;
				case ColumnType.UserValueColumn:
					_columnKey = (UserValueType)ArchiveUtils.ReadInt32(archive);
					break;
				case ColumnType.OrderColumn:
					// Version 1 stores the whole OrderEntityType, which resolves to the shared
					// static instance when its name and flag match one.
					_columnKey = OrderEntityType.CreateFromArchive(archive);
					break;
				default:
					QUAREVIAUtils.Verify(false, "Deserialization is not supported for column type: {0}", ColumnType);
					break;
			}
		}

		#endregion

		public override bool Equals(object obj)
		{
			var other = obj as ColumnTypeId;
			if (other == null)
				return false;

			// Keys compare through object.Equals, so boxed enums compare by value, strings by
			// content and OrderEntityType by name and static flag.
			return Equals(ColumnType, other.ColumnType) &&
				   Equals(_columnKey, other._columnKey);
		}

		public override int GetHashCode()
		{
			// Combines the type and the key that Equals compares, so equal identifiers hash alike.
			return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, ColumnType), _columnKey);
		}

		public override string ToString()
		{
			return string.Format("{0} {1}", ColumnType, _columnKey);
		}

		public static bool operator ==(ColumnTypeId left, ColumnTypeId right)
		{
			// Two nulls compare equal, and a null left side against a non-null right side is
			// unequal; otherwise Equals decides.
			if (ReferenceEquals(left, right))
				return true;

			if ((object)left == null)
				return false;

			return left.Equals(right);
		}

		public static bool operator !=(ColumnTypeId left, ColumnTypeId right)
		{
			return !(left == right);
		}

		private object _columnKey;
	}

	#endregion
}
