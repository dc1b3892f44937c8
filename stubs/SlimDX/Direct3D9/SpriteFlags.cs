// Stand-in for SlimDX's SpriteFlags (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The sprite batch options.
    /// </summary>
    [Flags]
    public enum SpriteFlags
    {
        DoNotSaveState = 4,
        DoNotModifyRenderState = 16,
        DoNotAddRefTexture = 0x100
    }
}
