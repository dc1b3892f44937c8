// Stand-in for SlimDX's SwapChain (SlimDX.Direct3D9): an additional swap chain of a device. It needs
// a device, and without Direct3D 9 none exists, so creation fails with D3DERR_NOTAVAILABLE.

using System;
using System.Drawing;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// A swap chain.
    /// </summary>
    public sealed class SwapChain : IDisposable
    {
        /// <summary>
        /// Creates a swap chain; throws <see cref="Direct3D9Exception"/> because Direct3D 9 is not
        /// available.
        /// </summary>
        public SwapChain(Device device, PresentParameters presentParameters)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>A back buffer of the chain.</summary>
        public Surface GetBackBuffer(int index)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Presents the back buffer in a window.</summary>
        public void Present(Present flags, Rectangle sourceRectangle, Rectangle destinationRectangle, IntPtr windowOverride)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Releases the swap chain.</summary>
        public void Dispose()
        {
        }
    }
}
