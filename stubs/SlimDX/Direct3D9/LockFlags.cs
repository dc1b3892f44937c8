// Stand-in for SlimDX's LockFlags (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The buffer locking options.
    /// </summary>
    [Flags]
    public enum LockFlags
    {
        Discard = 0x2000
    }
}
