// Stand-in for SlimDX's PixelShader (SlimDX.Direct3D9): a pixel shader on a device. It needs a device,
// and without Direct3D 9 none exists, so creation fails with D3DERR_NOTAVAILABLE.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// A pixel shader.
    /// </summary>
    public sealed class PixelShader : IDisposable
    {
        /// <summary>
        /// Creates a pixel shader from compiled shader code; throws <see cref="Direct3D9Exception"/>
        /// because Direct3D 9 is not available.
        /// </summary>
        public PixelShader(Device device, byte[] function)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Releases the shader.</summary>
        public void Dispose()
        {
        }
    }
}
