// Stand-in for SlimDX's DataStream (SlimDX): the memory of a locked buffer. Only VertexBuffer.Lock
// hands one out, and without a Direct3D 9 runtime no buffer exists, so none is ever made.

using System;

namespace SlimDX
{
    /// <summary>
    /// A stream over locked buffer memory.
    /// </summary>
    public sealed class DataStream : IDisposable
    {
        private DataStream()
        {
        }

        /// <summary>
        /// Writes all elements of an array.
        /// </summary>
        public void WriteRange<T>(T[] data) where T : struct
        {
            WriteRange(data, 0, data.Length);
        }

        /// <summary>
        /// Writes part of an array.
        /// </summary>
        public void WriteRange<T>(T[] data, int offset, int count) where T : struct
        {
            throw Direct3D9.Direct3DUnavailable.Error();
        }

        /// <summary>
        /// Releases the stream.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
