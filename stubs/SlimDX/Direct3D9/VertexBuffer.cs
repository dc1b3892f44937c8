// Stand-in for SlimDX's VertexBuffer (SlimDX.Direct3D9): vertex data on a device. It needs a device,
// and without Direct3D 9 none exists, so creation fails with D3DERR_NOTAVAILABLE.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// A vertex buffer.
    /// </summary>
    public sealed class VertexBuffer : IDisposable
    {
        /// <summary>
        /// Creates a vertex buffer; throws <see cref="Direct3D9Exception"/> because Direct3D 9 is not
        /// available.
        /// </summary>
        public VertexBuffer(Device device, int sizeInBytes, Usage usage, VertexFormat format, Pool pool)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Locks a range of the buffer for writing.</summary>
        public DataStream Lock(int offset, int size, LockFlags flags)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Unlocks the buffer.</summary>
        public void Unlock()
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Releases the buffer.</summary>
        public void Dispose()
        {
        }
    }
}
