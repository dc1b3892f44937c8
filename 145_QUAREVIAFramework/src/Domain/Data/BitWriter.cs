/*
 * Builds the archive that BitReader decodes by appending bits most significant first into a
 * growing byte list, and it adds a zeroed byte each time the bit count reaches a byte boundary.
 * Every write goes through WriteUInt except the aligned path of WriteByteArray, which appends
 * whole bytes. Align pads the current byte with its zero bits.
 */
using System.Collections.Generic;
using System.Text;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Framework.Domain.Data
{
    /// <summary>
    /// Writes a bit-packed archive in memory (see <see cref="IBitWriter"/>).
    /// </summary>
    public class BitWriter : IBitWriter
    {
        private const int BITS_IN_BYTE = 8;
        private const int BITS_IN_UINT32 = 32;

        private readonly List<byte> _bytes = new List<byte>();
        private int _bitCount;

        /// <summary>
        /// Gets the archive written so far; the unused bits of the last byte are zero.
        /// </summary>
        public byte[] Bytes
        {
            get { return _bytes.ToArray(); }
        }

        /// <inheritdoc />
        public bool IsWriting
        {
            get { return true; }
        }

        /// <inheritdoc />
        public void WriteUInt(uint value, int bitCount)
        {
            QUAREVIAUtils.VerifyArgumentInRange(bitCount, 0, BITS_IN_UINT32, "bitCount");

            // For example, value 5 with bitCount 3 writes the bits 1, 0, 1 in that order.
            for (int bit = bitCount - 1; bit >= 0; --bit)
            {
                int offset = _bitCount % BITS_IN_BYTE;
                if (offset == 0)
                    _bytes.Add(0);
                // 0x80 >> offset picks the bit counted from the top; at offset 3 it is 0x10.
                if (((value >> bit) & 1) != 0)
                    _bytes[_bytes.Count - 1] |= (byte)(0x80 >> offset);
                ++_bitCount;
            }
        }

        /// <inheritdoc />
        public void WriteByte(byte value)
        {
            WriteUInt(value, BITS_IN_BYTE);
        }

        /// <inheritdoc />
        public void WriteBool(bool value)
        {
            WriteUInt(value ? 1u : 0u, 1);
        }

        /// <inheritdoc />
        public void WriteString(string value)
        {
            // Null is written as an empty string, so the reader gets back empty text, not null.
            WriteCountedByteArray(Encoding.UTF8.GetBytes(value ?? string.Empty));
        }

        /// <inheritdoc />
        public void WriteCountedByteArray(byte[] value)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(value, "value");

            WriteUInt((uint)value.Length, BITS_IN_UINT32);
            WriteByteArray(value);
        }

        /// <inheritdoc />
        public void WriteByteArray(byte[] value)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(value, "value");

            // When aligned, the bytes are added as they are; when unaligned, each byte is split
            // across the last partial byte and a new one.
            if (_bitCount % BITS_IN_BYTE == 0)
            {
                _bytes.AddRange(value);
                _bitCount += value.Length * BITS_IN_BYTE;
                return;
            }

            foreach (byte b in value)
                WriteByte(b);
        }

        /// <inheritdoc />
        public void Align()
        {
            // Padding needs no writes because each byte was added as zero; rounding the count up
            // makes the next write start a new byte.
            _bitCount = _bytes.Count * BITS_IN_BYTE;
        }
    }
}
