// Stand-in for SlimDX's RasterCaps (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The rasterizer capability bits.
    /// </summary>
    [Flags]
    public enum RasterCaps
    {
        ScissorTest = 0x1000000
    }
}
