using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Domain.DataContract
{
    /// <summary>
    /// Writes and reads typed values in bit archives; the methods are also extension methods of
    /// <see cref="IBitWriter"/> and <see cref="IBitReader"/>. A nullable value is a bool
    /// (has value) followed by the value.
    /// </summary>
    public static class ArchiveUtils
    {
        private const int BITS_IN_UINT32 = 32;

        /// <summary>
        /// Writes one item of a list.
        /// </summary>
        public delegate void SerializeDelegate<T>(IBitWriter archive, T item);

        /// <summary>
        /// Reads one item of a list.
        /// </summary>
        public delegate T DeserializeDelegate<T>(IBitReader archive);

        /// <summary>
        /// Writes an Int32 (32 bits).
        /// </summary>
        public static void WriteInt32(this IBitWriter archive, int value)
        {
            archive.WriteUInt(unchecked((uint)value), BITS_IN_UINT32);
        }

        /// <summary>
        /// Reads an Int32 (32 bits).
        /// </summary>
        public static int ReadInt32(this IBitReader archive)
        {
            return unchecked((int)archive.ReadUInt(BITS_IN_UINT32));
        }

        /// <summary>
        /// Writes a UInt32 (32 bits).
        /// </summary>
        public static void WriteUInt32(this IBitWriter archive, uint value)
        {
            archive.WriteUInt(value, BITS_IN_UINT32);
        }

        /// <summary>
        /// Reads a UInt32 (32 bits).
        /// </summary>
        public static uint ReadUInt32(this IBitReader archive)
        {
            return archive.ReadUInt(BITS_IN_UINT32);
        }

        /// <summary>
        /// Writes an Int64 (64 bits, high half first).
        /// </summary>
        public static void WriteInt64(this IBitWriter archive, long value)
        {
            archive.WriteUInt(unchecked((uint)(value >> BITS_IN_UINT32)), BITS_IN_UINT32);
            archive.WriteUInt(unchecked((uint)value), BITS_IN_UINT32);
        }

        /// <summary>
        /// Reads an Int64 written by <see cref="WriteInt64"/>.
        /// </summary>
        public static long ReadInt64(this IBitReader archive)
        {
            ulong high = archive.ReadUInt(BITS_IN_UINT32);
            ulong low = archive.ReadUInt(BITS_IN_UINT32);
            return unchecked((long)((high << BITS_IN_UINT32) | low));
        }

        /// <summary>
        /// Writes a double as its 64 bits.
        /// </summary>
        public static void WriteDouble(this IBitWriter archive, double value)
        {
            WriteInt64(archive, System.BitConverter.DoubleToInt64Bits(value));
        }

        /// <summary>
        /// Reads a double written by <see cref="WriteDouble"/>.
        /// </summary>
        public static double ReadDouble(this IBitReader archive)
        {
            return System.BitConverter.Int64BitsToDouble(ReadInt64(archive));
        }

        /// <summary>
        /// Writes a decimal as its four 32-bit parts.
        /// </summary>
        public static void WriteDecimal(this IBitWriter archive, decimal value)
        {
            foreach (int part in decimal.GetBits(value))
                WriteInt32(archive, part);
        }

        /// <summary>
        /// Reads a decimal written by <see cref="WriteDecimal"/>.
        /// </summary>
        public static decimal ReadDecimal(this IBitReader archive)
        {
            var parts = new int[4];
            for (int i = 0; i < parts.Length; ++i)
                parts[i] = ReadInt32(archive);
            return new decimal(parts);
        }

        /// <summary>
        /// Writes a color as its ARGB value.
        /// </summary>
        public static void WriteColor(this IBitWriter archive, Color value)
        {
            WriteInt32(archive, value.ToArgb());
        }

        /// <summary>
        /// Reads a color written by <see cref="WriteColor"/>.
        /// </summary>
        public static Color ReadColor(this IBitReader archive)
        {
            return Color.FromArgb(ReadInt32(archive));
        }

        /// <summary>
        /// Reads a nullable color.
        /// </summary>
        public static Color? ReadNullableColor(this IBitReader archive)
        {
            return archive.ReadBool() ? ReadColor(archive) : (Color?)null;
        }

        /// <summary>
        /// Writes a nullable Int32.
        /// </summary>
        public static void WriteNullableInt32(this IBitWriter archive, int? value)
        {
            archive.WriteBool(value.HasValue);
            if (value.HasValue)
                WriteInt32(archive, value.Value);
        }

        /// <summary>
        /// Reads a nullable Int32.
        /// </summary>
        public static int? ReadNullableInt32(this IBitReader archive)
        {
            return archive.ReadBool() ? ReadInt32(archive) : (int?)null;
        }

        /// <summary>
        /// Writes a nullable double.
        /// </summary>
        public static void WriteNullableDouble(this IBitWriter archive, double? value)
        {
            archive.WriteBool(value.HasValue);
            if (value.HasValue)
                WriteDouble(archive, value.Value);
        }

        /// <summary>
        /// Reads a nullable double.
        /// </summary>
        public static double? ReadNullableDouble(this IBitReader archive)
        {
            return archive.ReadBool() ? ReadDouble(archive) : (double?)null;
        }

        /// <summary>
        /// Writes a string that may be null.
        /// </summary>
        public static void WriteNullableString(this IBitWriter archive, string value)
        {
            archive.WriteBool(value != null);
            if (value != null)
                archive.WriteString(value);
        }

        /// <summary>
        /// Reads a string that may be null.
        /// </summary>
        public static string ReadNullableString(this IBitReader archive)
        {
            return archive.ReadBool() ? archive.ReadString() : null;
        }

        /// <summary>
        /// Writes a list: its count (32 bits), then each item with the given method.
        /// </summary>
        public static void WriteListOfT<T>(this IBitWriter archive, SerializeDelegate<T> serializeItem, ICollection<T> items)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            QUAREVIAUtils.VerifyArgumentNotNull(serializeItem, "serializeItem");
            QUAREVIAUtils.VerifyArgumentNotNull(items, "items");

            WriteInt32(archive, items.Count);
            foreach (T item in items)
                serializeItem(archive, item);
        }

        /// <summary>
        /// Writes a list of objects that serialize themselves.
        /// </summary>
        public static void WriteListOfT<T>(this IBitWriter archive, ICollection<T> items)
            where T : IArchiveSerializable
        {
            WriteListOfT(archive, (writer, item) => item.Serialize(writer), items);
        }

        /// <summary>
        /// Reads a list written by <see cref="WriteListOfT{T}(IBitWriter, SerializeDelegate{T}, ICollection{T})"/>.
        /// </summary>
        public static List<T> ReadListOfT<T>(this IBitReader archive, DeserializeDelegate<T> deserializeItem)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            QUAREVIAUtils.VerifyArgumentNotNull(deserializeItem, "deserializeItem");

            int count = ReadInt32(archive);
            QUAREVIAUtils.Verify(count >= 0, "[ArchiveUtils.ReadListOfT] Invalid item count {0}.", count);

            var items = new List<T>(count);
            for (int i = 0; i < count; ++i)
                items.Add(deserializeItem(archive));
            return items;
        }

        /// <summary>
        /// Reads a list of objects that deserialize themselves into new instances.
        /// </summary>
        public static List<T> ReadListOfT<T>(this IBitReader archive)
            where T : IArchiveSerializable, new()
        {
            return ReadListOfT(archive, reader =>
            {
                var item = new T();
                item.Deserialize(reader);
                return item;
            });
        }
    }
}
