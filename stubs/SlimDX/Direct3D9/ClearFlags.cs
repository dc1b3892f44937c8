// Stand-in for SlimDX's ClearFlags (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The which buffers Device.Clear clears.
    /// </summary>
    [Flags]
    public enum ClearFlags
    {
        Target = 1,
        ZBuffer = 2
    }
}
