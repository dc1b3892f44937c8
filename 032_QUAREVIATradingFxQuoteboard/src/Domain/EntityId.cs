/*
 * Base type for identifiers that wrap one Guid. Two ids are equal only when their Guids match and
 * their runtime types are the same, and the hash uses only the Guid, so it stays consistent with
 * that rule. Serialize writes a version byte and then the Guid's bytes as a counted array.
 * Deserialize reads them back in the same order and throws for any other version.
 */
using System;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Trading.FxQuoteboard.Domain.Exception;

namespace QUAREVIA.Trading.FxQuoteboard.Domain
{
    public abstract class EntityId : IEquatable<EntityId>, IArchiveSerializable
    {
        #region Construction
        
        protected EntityId()
        {
          // A fresh random Guid, so ids made this way never collide in practice.
          _id = Guid.NewGuid();  
        }
        
        protected EntityId(IBitReader archive)
        {
            // The archive is read during construction, so it must be positioned at the version
            // byte written by Serialize.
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

        #endregion

        #region Operators
        
        public static bool operator ==(EntityId left, EntityId right)
        {
            // The static object.Equals returns true when both are null and false when only one is
            // null; otherwise it calls the Equals override.
            return Equals(left, right);                
        }

        public static bool operator !=(EntityId left, EntityId right)
        {
            return !(left == right);              
        }

        #endregion

        #region Object

        public override bool Equals(object obj)
        {
            return Equals(obj as EntityId);
        }

        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }

        public override string ToString()
        {
            return _id.ToString();
        }

        #endregion

        #region IEquatable

        public bool Equals(EntityId other)
        {
            // This uses the overloaded ==, which reaches object.Equals(other, null): true only
            // when other is null, so this does not recurse.
            if(other == null)
                return false;

            if(ReferenceEquals(this, other))
                return true;

            // An id of one subclass never equals an id of another subclass, even with the same
            // Guid.
            if(GetType() != other.GetType())
                return false;

            return _id == other._id;
        }

        #endregion

        #region IArchiveSerializable

        public void Serialize(IBitWriter archive)
        {
            // Layout is the version byte, then the 16 Guid bytes as a counted array; Deserialize
            // must read them in this order.
            archive.WriteByte(SERIALIZATION_VERSION);
            archive.WriteCountedByteArray(_id.ToByteArray());
        }

        public void Deserialize(IBitReader archive)
        {
            byte version = archive.ReadByte();
            if(version != SERIALIZATION_VERSION)
            {
                throw ExceptionUtility.CreateAndLog("EntityId", "Deserialize", "Not supported serialization version {0}.", version);
            }

            // The Guid constructor throws if the array is not exactly 16 bytes long.
            _id = new Guid(archive.ReadCountedByteArray());
        }

        #endregion

        private const byte SERIALIZATION_VERSION = 0x00;
        
        /// <summary>
        /// Not readonly because Deserialize assigns it after construction.
        /// </summary>
        private Guid _id;
    }
}
