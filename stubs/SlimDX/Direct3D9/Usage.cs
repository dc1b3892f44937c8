// Stand-in for SlimDX's Usage (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The resource usage options.
    /// </summary>
    [Flags]
    public enum Usage
    {
        None = 0,
        RenderTarget = 1,
        WriteOnly = 8,
        Dynamic = 0x200
    }
}
