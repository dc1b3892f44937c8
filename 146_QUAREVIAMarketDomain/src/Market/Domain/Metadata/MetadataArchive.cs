using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Data.Metadata.Streaming;
using QUAREVIA.Market.Domain.Metadata.Instrument;
using QUAREVIA.Market.Domain.Metadata.Instrument.Interfaces;
using QUAREVIA.Market.Domain.Metadata.Protocol;

namespace QUAREVIA.Market.Domain.Metadata
{
    /// <summary>
    /// Archive helpers shared by the metadata classes and messages. A nested object is written as
    /// a counted byte array of its own archive, so a reader always knows where it ends.
    /// </summary>
    internal static class MetadataArchive
    {
        private const byte GENERIC_INSTRUMENT = 0;
        private const byte FUTURE_INSTRUMENT = 1;
        private const byte OPTION_INSTRUMENT = 2;

        /// <summary>Writes a date and time with its kind.</summary>
        public static void WriteDateTime(this IBitWriter archive, DateTime value)
        {
            archive.WriteInt64(value.ToBinary());
        }

        /// <summary>Reads a date and time written by <see cref="WriteDateTime"/>.</summary>
        public static DateTime ReadDateTime(this IBitReader archive)
        {
            return DateTime.FromBinary(archive.ReadInt64());
        }

        /// <summary>Writes an object that serializes itself as a nested archive.</summary>
        public static void WriteSerializable(this IBitWriter archive, ISerializable item, byte version)
        {
            archive.WriteCountedByteArray(item.Serialize(version).Bytes);
        }

        /// <summary>Reads a nested archive and builds the object from it.</summary>
        public static T ReadSerializable<T>(this IBitReader archive, byte version, Func<byte, IBitReader, T> create)
        {
            return create(version, new BitReader(archive.ReadCountedByteArray()));
        }

        /// <summary>Writes a list of integers.</summary>
        public static void WriteIntList(this IBitWriter archive, ICollection<int> items)
        {
            archive.WriteListOfT((writer, item) => writer.WriteInt32(item), items ?? new int[0]);
        }

        /// <summary>Reads a list written by <see cref="WriteIntList"/>.</summary>
        public static List<int> ReadIntList(this IBitReader archive)
        {
            return archive.ReadListOfT(reader => reader.ReadInt32());
        }

        /// <summary>Writes the values of a map; each value carries its own key.</summary>
        public static void WriteValues<TKey, TValue>(this IBitWriter archive, IDictionary<TKey, TValue> map,
            ArchiveUtils.SerializeDelegate<TValue> writeValue)
        {
            archive.WriteListOfT(writeValue, map.Values);
        }

        /// <summary>Reads values written by <see cref="WriteValues{TKey,TValue}"/> into a map keyed by <paramref name="getKey"/>.</summary>
        public static Dictionary<TKey, TValue> ReadValues<TKey, TValue>(this IBitReader archive,
            ArchiveUtils.DeserializeDelegate<TValue> readValue, Func<TValue, TKey> getKey)
        {
            var map = new Dictionary<TKey, TValue>();
            foreach (TValue value in archive.ReadListOfT(readValue))
            {
                map[getKey(value)] = value;
            }
            return map;
        }

        /// <summary>
        /// Writes an instrument with a leading kind byte, so that it is read back as the same kind
        /// (future, option or other).
        /// </summary>
        public static void WriteInstrument(this IBitWriter archive, IInstrumentMetadata instrument, byte version)
        {
            archive.WriteByte(instrument is IFutureInstrumentMetadata ? FUTURE_INSTRUMENT
                : instrument is IOptionInstrumentMetadata ? OPTION_INSTRUMENT
                : GENERIC_INSTRUMENT);
            archive.WriteSerializable(instrument, version);
        }

        /// <summary>Reads an instrument written by <see cref="WriteInstrument"/>.</summary>
        public static IInstrumentMetadata ReadInstrument(this IBitReader archive, byte version)
        {
            byte kind = archive.ReadByte();
            switch (kind)
            {
                case FUTURE_INSTRUMENT:
                    return archive.ReadSerializable(version, (v, reader) => new FutureInstrumentMetadata(v, reader));
                case OPTION_INSTRUMENT:
                    return archive.ReadSerializable(version, (v, reader) => new OptionInstrumentMetadata(v, reader));
                case GENERIC_INSTRUMENT:
                    return archive.ReadSerializable(version, (v, reader) => new InstrumentMetadata(v, reader));
                default:
                    QUAREVIAUtils.Verify(false, "Unknown instrument kind {0}.", kind);
                    return null;
            }
        }

        /// <summary>Writes metadata that may be null.</summary>
        public static void WriteMetadataContainer(this IBitWriter archive, MetadataContainer metadata, byte version)
        {
            archive.WriteBool(metadata != null);
            if (metadata != null)
            {
                archive.WriteSerializable(metadata, version);
            }
        }

        /// <summary>Reads metadata written by <see cref="WriteMetadataContainer"/>.</summary>
        public static MetadataContainer ReadMetadataContainer(this IBitReader archive, byte version)
        {
            if (!archive.ReadBool())
            {
                return null;
            }

            return archive.ReadSerializable(version, (v, reader) =>
            {
                var metadata = new MetadataContainer();
                metadata.Deserialize(v, reader);
                return metadata;
            });
        }
    }
}
