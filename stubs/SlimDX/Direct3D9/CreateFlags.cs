// Stand-in for SlimDX's CreateFlags (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The device creation options.
    /// </summary>
    [Flags]
    public enum CreateFlags
    {
        FpuPreserve = 2,
        HardwareVertexProcessing = 64
    }
}
