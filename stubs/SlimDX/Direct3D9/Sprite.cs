// Stand-in for SlimDX's Sprite (SlimDX.Direct3D9): batched drawing of textured rectangles on a
// device. It needs a device, and without Direct3D 9 none exists, so creation fails with
// D3DERR_NOTAVAILABLE.

using System;
using System.Drawing;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// A sprite batch.
    /// </summary>
    public sealed class Sprite : IDisposable
    {
        /// <summary>
        /// Creates a sprite batch; throws <see cref="Direct3D9Exception"/> because Direct3D 9 is not
        /// available.
        /// </summary>
        public Sprite(Device device)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>The transform applied to the sprites.</summary>
        public Matrix Transform { set => throw Direct3DUnavailable.Error(); }

        /// <summary>Starts a batch.</summary>
        public void Begin(SpriteFlags flags)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Adds a textured rectangle to the batch.</summary>
        public void Draw(Texture texture, Rectangle sourceRectangle, Vector3? center, Vector3 position, Color color)
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Draws what the batch holds.</summary>
        public void Flush()
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Ends a batch.</summary>
        public void End()
        {
            throw Direct3DUnavailable.Error();
        }

        /// <summary>Releases the sprite batch.</summary>
        public void Dispose()
        {
        }
    }
}
