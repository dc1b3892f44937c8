// Stand-in for SlimDX's VertexFormat (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The fixed-function vertex formats.
    /// </summary>
    [Flags]
    public enum VertexFormat
    {
        None = 0
    }
}
