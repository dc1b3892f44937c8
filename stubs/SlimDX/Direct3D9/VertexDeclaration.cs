// Stand-in for SlimDX's VertexDeclaration (SlimDX.Direct3D9): the layout of vertices on a device. It
// needs a device, and without Direct3D 9 none exists, so creation fails with D3DERR_NOTAVAILABLE.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// A vertex declaration.
    /// </summary>
    public sealed class VertexDeclaration : IDisposable
    {
        /// <summary>
        /// Creates a vertex declaration; throws <see cref="Direct3D9Exception"/> because Direct3D 9 is
        /// not available.
        /// </summary>
        public VertexDeclaration(Device device, VertexElement[] elements)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Releases the declaration.</summary>
        public void Dispose()
        {
        }
    }
}
