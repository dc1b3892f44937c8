// Stand-in for SlimDX's DeviceCaps (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The device capability bits.
    /// </summary>
    [Flags]
    public enum DeviceCaps
    {
        HWTransformAndLight = 0x10000
    }
}
