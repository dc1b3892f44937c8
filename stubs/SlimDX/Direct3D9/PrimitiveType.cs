// Stand-in for SlimDX's PrimitiveType (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The primitive kinds.
    /// </summary>
    public enum PrimitiveType
    {
        TriangleList = 4
    }
}
