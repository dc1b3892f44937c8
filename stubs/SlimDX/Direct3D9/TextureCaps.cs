// Stand-in for SlimDX's TextureCaps (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The texture capability bits.
    /// </summary>
    [Flags]
    public enum TextureCaps
    {
        Pow2 = 2,
        SquareOnly = 32,
        NonPow2Conditional = 0x100
    }
}
