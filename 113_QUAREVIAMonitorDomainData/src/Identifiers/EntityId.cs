/*
 * Base for typed Guid identifiers that compare by value and serialize to a bit archive. Equality
 * needs the same runtime type and the same Guid, so a ChartId and a SymbolId holding one Guid are
 * not equal. The == operator goes through object.Equals, so two nulls are equal. Serialize writes
 * a version byte and then the Guid's bytes as a counted array, which Deserialize reads back.
 */
using System;
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Monitor.Domain.Data.Identifiers
{
	[DebuggerStepThrough]
	public abstract class EntityId : IArchiveSerializable
	{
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

		public static bool operator ==(EntityId left, EntityId right)
		{
			return object.Equals(left, right);
		}

		public static bool operator !=(EntityId left, EntityId right)
		{
			return !(left == right);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			// ReSharper disable once PossibleNullReferenceException
			if (GetType() != obj.GetType())
			{
				return false;
			}

			var entityId = (EntityId)obj;
			return _id == entityId._id;
		}

		public override int GetHashCode()
		{
			return _id.GetHashCode();
		}

		public override string ToString()
		{
			return _id.ToString();
		}

		#region IArchiveSerializable members

		public void Serialize(IBitWriter archive)
		{
			archive.WriteByte(SERIALIZATION_VERSION);
			// The 16 bytes from ToByteArray are exactly what the Guid constructor in Deserialize
			// needs to rebuild the same value.
			archive.WriteCountedByteArray(_id.ToByteArray());
		}

		public void Deserialize(IBitReader archive)
		{
			byte serializationVersion = archive.ReadByte();
			if (serializationVersion == 0)
			{
				_id = new Guid(archive.ReadCountedByteArray());
			}
			else
			{
				QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", serializationVersion, typeof(EntityId));
			}
		}

		const byte SERIALIZATION_VERSION = 0;

		#endregion

		Guid _id;
	}
}
