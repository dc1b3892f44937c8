// Stand-in for SlimDX's Present (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The SwapChain.Present options.
    /// </summary>
    [Flags]
    public enum Present
    {
        DoNotWait = 1
    }
}
