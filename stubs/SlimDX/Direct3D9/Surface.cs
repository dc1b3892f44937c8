// Stand-in for SlimDX's Surface (SlimDX.Direct3D9): a surface on a device. Surfaces need a device,
// and without Direct3D 9 none exists, so creation fails with D3DERR_NOTAVAILABLE.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// A surface resource.
    /// </summary>
    public sealed class Surface : IDisposable
    {
        private Surface()
        {
        }

        /// <summary>
        /// Creates a depth-stencil surface; throws <see cref="Direct3D9Exception"/> because Direct3D 9
        /// is not available.
        /// </summary>
        public static Surface CreateDepthStencil(Device device, int width, int height, Format format,
            MultisampleType multisampleType, int multisampleQuality, bool discard)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>A GDI device context on the surface.</summary>
        public IntPtr GetDC()
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Releases a device context taken by <see cref="GetDC"/>.</summary>
        public void ReleaseDC(IntPtr hdc)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Releases the surface.</summary>
        public void Dispose()
        {
        }
    }
}
