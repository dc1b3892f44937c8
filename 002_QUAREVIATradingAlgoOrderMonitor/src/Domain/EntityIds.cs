/*
 * Defines identifiers backed by a Guid, with value equality and a versioned binary form. EntityId
 * holds the Guid and compares by it, but only between instances of the same concrete type. It
 * serializes as a version byte followed by the Guid bytes. The sealed subclasses create fresh ids
 * through GenerateNew and restore saved ones from an archive.
 */
using System;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain.Exception;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Domain
{
    public abstract class EntityId : IArchiveSerializable
    {
        #region Private Member Variables

        /// <summary>
        /// Written first on each Serialize; Deserialize accepts only this value.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0;

        private Guid _id;

        #endregion Private Member Variables

        #region Construction

        protected EntityId()
        {
            _id = Guid.NewGuid();
        }

        protected EntityId(IBitReader archive)
        {
            Deserialize(archive);
        }

        /// <summary>
        /// Copies only the Guid, so the copy equals the source when both are the same concrete
        /// type.
        /// </summary>
        protected EntityId(EntityId entityId)
        {
            _id = entityId._id;
        }

        protected EntityId(Guid id)
        {
            _id = id;
        }

        #endregion Construction

        #region Override/overload

        /// <summary>
        /// Static object.Equals handles null on either side before it calls the override, so two
        /// null ids are equal.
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
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact type check keeps an OrderId and an OrderEntityId with the same Guid
            // unequal, even though their hash codes match.
            if (GetType() != obj.GetType())
            {
                return false;
            }

            var idObj = obj as EntityId;

            return _id == idObj._id;
        }

        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }

        public override string ToString()
        {
            return _id.ToString();
        }

        #endregion Override/overload

        #region Serialization

        public void Serialize(IBitWriter archive)
        {
            archive.WriteByte(SERIALIZATION_VERSION);
            // Guid.ToByteArray gives 16 bytes, which are written as a counted array and read back
            // with ReadCountedByteArray.
            archive.WriteCountedByteArray(_id.ToByteArray());
        }

        public void Deserialize(IBitReader archive)
        {
            var version = archive.ReadByte();

            if (version == SERIALIZATION_VERSION)
            {
                // new Guid(byte[]) throws ArgumentException unless the array holds exactly 16
                // bytes.
                _id = new Guid(archive.ReadCountedByteArray());
            }
            else
            {
                // Any other version byte throws AlgoOrderMonitorException instead of guessing the
                // layout.
                throw ExceptionUtility.Create("Not supported serialization version {0}.", version);
            }
        }

        #endregion Serialization
    }

    public sealed class OrderEntityId : EntityId
    {
        #region Construction

        private OrderEntityId()
        {
        }

        public OrderEntityId(IBitReader archive)
            : base(archive)
        {
        }

        /// <summary>
        /// Lets code in this assembly wrap an existing Guid; OrderId has no such constructor, so an
        /// OrderId is either newly generated or deserialized.
        /// </summary>
        internal OrderEntityId(Guid guid)
            : base(guid)
        {
        }

        public static OrderEntityId GenerateNew()
        {
            return new OrderEntityId();
        }

        #endregion Construction
    }

    public sealed class OrderId : EntityId
    {
        #region Construction

        private OrderId()
        {
        }

        public OrderId(IBitReader archive)
            : base(archive)
        {
        }

        public static OrderId GenerateNew()
        {
            return new OrderId();
        }

        #endregion Construction
    }
}
