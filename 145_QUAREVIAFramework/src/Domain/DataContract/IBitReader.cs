namespace QUAREVIA.Framework.Domain.DataContract
{
    /// <summary>
    /// Reads a bit-packed archive written by an <see cref="IBitWriter"/>, value by value in the
    /// order they were written. <see cref="AvailableBits"/> tells how much is left, so that
    /// archives of older versions, which end earlier, can still be read.
    /// </summary>
    public interface IBitReader
    {
        /// <summary>
        /// Gets the number of bits not read yet, including the padding of the last byte.
        /// </summary>
        int AvailableBits { get; }

        /// <summary>
        /// Gets whether this archive is read; always true for a reader.
        /// </summary>
        bool IsReading { get; }

        /// <summary>
        /// Reads a value of <paramref name="bitCount"/> bits.
        /// </summary>
        /// <param name="bitCount">Number of bits, from 0 to 32.</param>
        uint ReadUInt(int bitCount);

        /// <summary>
        /// Reads a byte (8 bits).
        /// </summary>
        byte ReadByte();

        /// <summary>
        /// Returns the next byte without reading it.
        /// </summary>
        byte PeekByte();

        /// <summary>
        /// Reads a bool (1 bit).
        /// </summary>
        bool ReadBool();

        /// <summary>
        /// Reads a string written by <see cref="IBitWriter.WriteString"/>.
        /// </summary>
        string ReadString();

        /// <summary>
        /// Reads a byte array written by <see cref="IBitWriter.WriteCountedByteArray"/>.
        /// </summary>
        byte[] ReadCountedByteArray();

        /// <summary>
        /// Reads a byte array written by <see cref="IBitWriter.WriteCountedByteArray"/> and
        /// returns a reader of it, for an archive nested in this one.
        /// </summary>
        IBitReader GetCountedReader();

        /// <summary>
        /// Skips the padding bits up to the next byte boundary.
        /// </summary>
        void Align();
    }
}
