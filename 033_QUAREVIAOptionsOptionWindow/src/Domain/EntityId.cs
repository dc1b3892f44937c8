/*
 * Gives identifier types a Guid-backed identity with value equality, hashing, string form and
 * archive serialization. A new id gets a fresh Guid; the other constructors copy an existing id,
 * take a given Guid, or read one from an archive.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using System;

namespace QUAREVIA.Options.OptionWindow.Domain
{
	public abstract class EntityId : IArchiveSerializable
	{
		private const byte SERIALIZATION_VERSION = 0;

		protected EntityId()
		{
			_id = Guid.NewGuid();
		}

		protected EntityId(IBitReader archive)
		{
			Deserialize(archive);
		}

		protected EntityId(EntityId entityId)
		{
			_id = entityId._id;
		}

		protected EntityId(Guid id)
		{
			_id = id;
		}

		/// <summary>
		/// Uses static object.Equals, so two nulls compare equal, one null compares unequal, and
		/// otherwise the override below decides.
		/// </summary>
		public static bool operator ==(EntityId left, EntityId right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(EntityId left, EntityId right)
		{
			return !(left == right);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(obj, null))
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			// The exact runtime type must match, so a MonthId and a StrikeId holding the same Guid
			// are not equal.
			if (GetType() != obj.GetType())
			{
				return false;
			}

			EntityId other = (EntityId)obj;
			return _id == other._id;
		}

		public override int GetHashCode()
		{
			return _id.GetHashCode();
		}

		public override string ToString()
		{
			return _id.ToString();
		}

		#region IArchiveSerializable

		/// <summary>
		/// The layout is a version byte followed by the Guid bytes as a counted array, and
		/// Deserialize reads them back in this order.
		/// </summary>
		public void Serialize(IBitWriter archive)
		{
			archive.WriteByte(SERIALIZATION_VERSION);
			archive.WriteCountedByteArray(_id.ToByteArray());
		}

		public void Deserialize(IBitReader archive)
		{
			byte version = archive.ReadByte();

			if (version == SERIALIZATION_VERSION)
			{
				_id = new Guid(archive.ReadCountedByteArray());
			}
			else
			{
				QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(EntityId));
			}
		}

		#endregion IArchiveSerializable

		private Guid _id;
	}
}
