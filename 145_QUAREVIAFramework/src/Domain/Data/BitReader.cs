/*
 * Decodes an archive written by BitWriter by moving a single bit cursor over a byte array: bits
 * are taken from the top of each byte first and shifted into values most significant first. Every
 * read, including the 32-bit length prefix of counted arrays and strings, goes through ReadUInt or
 * the aligned copy, so values must be read in the order and widths they were written.
 */
using System;
using System.Text;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Framework.Domain.Data
{
    /// <summary>
    /// Reads a bit-packed archive from memory (see <see cref="IBitReader"/>).
    /// </summary>
    public class BitReader : IBitReader
    {
        private const int BITS_IN_BYTE = 8;
        private const int BITS_IN_UINT32 = 32;

        private readonly byte[] _bytes;
        /// <summary>
        /// This is a bit cursor from the start of _bytes; the byte index is _position / 8 and the
        /// bit within that byte counts from the top.
        /// </summary>
        private int _position;

        /// <summary>
        /// Creates a reader of the archive.
        /// </summary>
        /// <param name="bytes">Archive written by a <see cref="BitWriter"/>.</param>
        public BitReader(byte[] bytes)
        {
            _bytes = bytes.EnsureArgumentNotNull("bytes");
        }

        /// <inheritdoc />
        public int AvailableBits
        {
            get { return _bytes.Length * BITS_IN_BYTE - _position; }
        }

        /// <inheritdoc />
        public bool IsReading
        {
            get { return true; }
        }

        /// <inheritdoc />
        /// <exception cref="InvalidOperationException">Fewer bits are left.</exception>
        public uint ReadUInt(int bitCount)
        {
            QUAREVIAUtils.VerifyArgumentInRange(bitCount, 0, BITS_IN_UINT32, "bitCount");
            // The check runs before the loop, so no bit is consumed when too few remain.
            if (bitCount > AvailableBits)
            {
                QUAREVIAUtils.Verify(false,
                    "[BitReader.ReadUInt] Cannot read {0} bits, only {1} bits are left in the archive.", bitCount, AvailableBits);
            }

            uint value = 0;
            for (int i = 0; i < bitCount; ++i)
            {
                // For example, at position 10 this shifts byte 1 right by 5, taking its third bit
                // from the top.
                int bit = (_bytes[_position / BITS_IN_BYTE] >> (BITS_IN_BYTE - 1 - _position % BITS_IN_BYTE)) & 1;
                value = (value << 1) | (uint)bit;
                ++_position;
            }
            return value;
        }

        /// <inheritdoc />
        public byte ReadByte()
        {
            return (byte)ReadUInt(BITS_IN_BYTE);
        }

        /// <inheritdoc />
        public byte PeekByte()
        {
            int position = _position;
            byte value = ReadByte();
            // Restoring the saved cursor keeps the peek from moving the position seen by the next
            // read.
            _position = position;
            return value;
        }

        /// <inheritdoc />
        public bool ReadBool()
        {
            return ReadUInt(1) != 0;
        }

        /// <inheritdoc />
        public string ReadString()
        {
            return Encoding.UTF8.GetString(ReadCountedByteArray());
        }

        /// <inheritdoc />
        public byte[] ReadCountedByteArray()
        {
            int count = (int)ReadUInt(BITS_IN_UINT32);
            // A stored length above int.MaxValue turns negative in the cast and fails here; the
            // long product keeps count * 8 from overflowing.
            QUAREVIAUtils.Verify(count >= 0 && (long)count * BITS_IN_BYTE <= AvailableBits,
                "[BitReader.ReadCountedByteArray] The archive holds no array of {0} bytes here.", count);

            var value = new byte[count];
            // On a byte boundary the bytes are copied whole; otherwise each byte straddles two
            // stored bytes and is read bit by bit.
            if (_position % BITS_IN_BYTE == 0)
            {
                Array.Copy(_bytes, _position / BITS_IN_BYTE, value, 0, count);
                _position += count * BITS_IN_BYTE;
                return value;
            }

            for (int i = 0; i < count; ++i)
                value[i] = ReadByte();
            return value;
        }

        /// <inheritdoc />
        public IBitReader GetCountedReader()
        {
            // The nested reader starts at bit 0 of the newly read array and keeps its own cursor.
            return new BitReader(ReadCountedByteArray());
        }

        /// <inheritdoc />
        public void Align()
        {
            int offset = _position % BITS_IN_BYTE;
            if (offset != 0)
                _position += BITS_IN_BYTE - offset;
        }
    }
}
