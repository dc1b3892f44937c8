// Stand-in for SlimDX's PresentFlags (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The presentation options.
    /// </summary>
    [Flags]
    public enum PresentFlags
    {
        LockableBackBuffer = 1,
        DiscardDepthStencil = 2
    }
}
