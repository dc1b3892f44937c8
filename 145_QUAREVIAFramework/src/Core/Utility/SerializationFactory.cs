using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.Queuing;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>
    /// Writes <see cref="ISerializable"/> objects to self-describing archives and creates them
    /// again from such archives, and keeps the registry of message types (a protocol's
    /// message-type code and the .NET type carrying that message).
    /// An archive holds: the message flags (byte), the assembly-qualified type name of the object
    /// (string), the format version (byte) and the object's own archive (counted bytes).
    /// </summary>
    public static class SerializationFactory
    {
        /// <summary>The format version objects are written in.</summary>
        public const byte CURRENT_VERSION = 0;

        private static readonly object _syncRoot = new object();
        private static readonly Dictionary<Enum, Type> _messageTypes = new Dictionary<Enum, Type>();

        /// <summary>Registers <paramref name="type"/> as the carrier of the message type <paramref name="messageType"/>.</summary>
        public static void RegisterMessage(Enum messageType, Type type)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(messageType, "messageType");
            QUAREVIAUtils.VerifyArgumentNotNull(type, "type");
            QUAREVIAUtils.VerifyArgument(typeof(ISerializable).IsAssignableFrom(type), "{0} is not ISerializable.", type);
            lock (_syncRoot)
            {
                _messageTypes[messageType] = type;
            }
        }

        /// <summary>Whether a type is registered for <paramref name="messageType"/>.</summary>
        public static bool IsRegistered(Enum messageType)
        {
            lock (_syncRoot)
            {
                return messageType != null && _messageTypes.ContainsKey(messageType);
            }
        }

        /// <summary>Prepares <paramref name="data"/> for writing in the <see cref="CURRENT_VERSION"/>.</summary>
        public static SerializationObject NewSerializationObject(ISerializable data)
        {
            return new SerializationObject(data, CURRENT_VERSION);
        }

        /// <summary>Writes <paramref name="serializationObject"/> with <paramref name="flags"/> to a new archive.</summary>
        public static IBitWriter SerializeObject(EntireMessageFlags flags, SerializationObject serializationObject)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(serializationObject, "serializationObject");

            ISerializable data = serializationObject.SerializationData;
            var writer = new BitWriter();
            writer.WriteByte((byte)flags);
            writer.WriteString(data.GetType().AssemblyQualifiedName);
            writer.WriteByte(serializationObject.Version);
            writer.WriteCountedByteArray(data.Serialize(serializationObject.Version).Bytes);
            return writer;
        }

        /// <summary>Creates the object written by <see cref="SerializeObject"/> from <paramref name="reader"/>.</summary>
        public static SerializationObject DeserializeObject(IBitReader reader)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(reader, "reader");

            reader.ReadByte();
            string typeName = reader.ReadString();
            byte version = reader.ReadByte();
            Type type = Type.GetType(typeName, true);
            QUAREVIAUtils.Verify(typeof(ISerializable).IsAssignableFrom(type), "{0} is not ISerializable.", type);

            var data = (ISerializable)Activator.CreateInstance(type, true);
            data.Deserialize(version, new BitReader(reader.ReadCountedByteArray()));
            return new SerializationObject(data, version);
        }
    }
}
