using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Framework.Domain.Data
{
    /// <summary>
    /// Writes a component into an archive as a nested archive of its own (a counted byte array),
    /// and reads it back. The component's data then always ends where its array ends, so a
    /// component that reads less or more than an older version wrote does not shift the ones
    /// after it.
    /// </summary>
    public static class SerializationUtils
    {
        /// <summary>
        /// Writes the component as a nested archive.
        /// </summary>
        /// <param name="archive">Archive to write to.</param>
        /// <param name="serializable">Component to write.</param>
        public static void Serialize(this IBitWriter archive, IArchiveSerializable serializable)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            QUAREVIAUtils.VerifyArgumentNotNull(serializable, "serializable");

            var writer = new BitWriter();
            serializable.Serialize(writer);
            archive.WriteCountedByteArray(writer.Bytes);
        }

        /// <summary>
        /// Reads the component from a nested archive written by <see cref="Serialize"/>.
        /// </summary>
        /// <param name="archive">Archive to read from.</param>
        /// <param name="serializable">Component to read.</param>
        public static void Deserialize(this IBitReader archive, IArchiveSerializable serializable)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            QUAREVIAUtils.VerifyArgumentNotNull(serializable, "serializable");

            serializable.Deserialize(archive.GetCountedReader());
        }
    }
}
