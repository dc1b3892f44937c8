// Stand-in for SlimDX's Texture (SlimDX.Direct3D9): a texture on a device. Textures need a device,
// and without Direct3D 9 none exists, so creation fails with D3DERR_NOTAVAILABLE.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// A texture resource.
    /// </summary>
    public sealed class Texture : IDisposable
    {
        /// <summary>
        /// Creates a texture; throws <see cref="Direct3D9Exception"/> because Direct3D 9 is not
        /// available.
        /// </summary>
        public Texture(Device device, int width, int height, int levelCount, Usage usage, Format format, Pool pool)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>The surface of a mipmap level.</summary>
        public Surface GetSurfaceLevel(int level)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>The description of a mipmap level.</summary>
        public SurfaceDescription GetLevelDescription(int level)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Releases the texture.</summary>
        public void Dispose()
        {
        }
    }
}
