using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// An <see cref="ISerializable"/> object together with the format version it is written in,
    /// as <see cref="SerializationFactory"/> writes and reads it.
    /// </summary>
    public sealed class SerializationObject
    {
        /// <summary>Creates the holder.</summary>
        public SerializationObject(ISerializable serializationData, byte version)
        {
            SerializationData = QUAREVIAUtils.EnsureArgumentNotNull(serializationData, "serializationData");
            Version = version;
        }

        /// <summary>The object.</summary>
        public ISerializable SerializationData { get; private set; }

        /// <summary>The format version the object is written in.</summary>
        public byte Version { get; private set; }
    }
}
