// Stand-in for SlimDX's BlendCaps (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The blend capability bits of a device.
    /// </summary>
    [Flags]
    public enum BlendCaps
    {
        SourceAlpha = 16,
        InverseSourceAlpha = 32
    }
}
