using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Domain.DataContract
{
    /// <summary>
    /// Data with the UTC time it was obtained, so that a cache can tell when it expires.
    /// </summary>
    /// <typeparam name="T">Type of the data.</typeparam>
    public sealed class TimedData<T>
    {
        private readonly DateTime _timestamp;
        private readonly T _data;

        /// <summary>
        /// Creates the timed data.
        /// </summary>
        /// <param name="timestamp">UTC time the data was obtained.</param>
        /// <param name="data">The data.</param>
        public TimedData(DateTime timestamp, T data)
        {
            _timestamp = timestamp;
            _data = data;
        }

        /// <summary>
        /// Reads timed data written by <see cref="Serialize"/>.
        /// </summary>
        /// <param name="archive">Archive to read from.</param>
        /// <param name="deserializeData">Reads the data.</param>
        public TimedData(IBitReader archive, ArchiveUtils.DeserializeDelegate<T> deserializeData)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            QUAREVIAUtils.VerifyArgumentNotNull(deserializeData, "deserializeData");

            _timestamp = DateTime.FromBinary(archive.ReadInt64());
            _data = deserializeData(archive);
        }

        /// <summary>
        /// Gets the UTC time the data was obtained.
        /// </summary>
        public DateTime Timestamp
        {
            get { return _timestamp; }
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        public T Data
        {
            get { return _data; }
        }

        /// <summary>
        /// Writes the time and then the data.
        /// </summary>
        /// <param name="archive">Archive to write to.</param>
        /// <param name="serializeData">Writes the data.</param>
        public void Serialize(IBitWriter archive, ArchiveUtils.SerializeDelegate<T> serializeData)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            QUAREVIAUtils.VerifyArgumentNotNull(serializeData, "serializeData");

            archive.WriteInt64(_timestamp.ToBinary());
            serializeData(archive, _data);
        }
    }
}
