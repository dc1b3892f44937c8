namespace QUAREVIA.Framework.Domain.DataContract
{
    /// <summary>
    /// Writes a bit-packed archive. Values are appended bit by bit, most significant bit first;
    /// a bool takes one bit, so values need not start on a byte boundary. <see cref="Bytes"/>
    /// pads the last byte with zero bits. Typed values other than the ones here are written
    /// through <see cref="ArchiveUtils"/>.
    /// </summary>
    public interface IBitWriter
    {
        /// <summary>
        /// Gets the archive written so far, padded to whole bytes.
        /// </summary>
        byte[] Bytes { get; }

        /// <summary>
        /// Gets whether this archive is written; always true for a writer.
        /// </summary>
        bool IsWriting { get; }

        /// <summary>
        /// Writes the lowest <paramref name="bitCount"/> bits of the value.
        /// </summary>
        /// <param name="value">Value to write.</param>
        /// <param name="bitCount">Number of bits, from 0 to 32.</param>
        void WriteUInt(uint value, int bitCount);

        /// <summary>
        /// Writes a byte (8 bits).
        /// </summary>
        void WriteByte(byte value);

        /// <summary>
        /// Writes a bool (1 bit).
        /// </summary>
        void WriteBool(bool value);

        /// <summary>
        /// Writes a string: its UTF-8 length in bytes (32 bits), then the bytes. Null is written
        /// as the empty string.
        /// </summary>
        void WriteString(string value);

        /// <summary>
        /// Writes a byte array with its length (32 bits) in front.
        /// </summary>
        void WriteCountedByteArray(byte[] value);

        /// <summary>
        /// Writes the bytes of the array without their count; the reader must know where they end.
        /// </summary>
        void WriteByteArray(byte[] value);

        /// <summary>
        /// Pads the archive with zero bits up to the next byte boundary.
        /// </summary>
        void Align();
    }
}
