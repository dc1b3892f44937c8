// Stand-in for SlimDX's PresentInterval (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The presentation intervals.
    /// </summary>
    [Flags]
    public enum PresentInterval
    {
        Immediate = unchecked((int)0x80000000)
    }
}
