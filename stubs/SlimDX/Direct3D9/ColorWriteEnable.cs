// Stand-in for SlimDX's ColorWriteEnable (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The colour channels a render target writes.
    /// </summary>
    [Flags]
    public enum ColorWriteEnable
    {
        Red = 1,
        Green = 2,
        Blue = 4,
        All = 15
    }
}
