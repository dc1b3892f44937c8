// Stand-in for SlimDX's Cull (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The triangle culling modes.
    /// </summary>
    public enum Cull
    {
        None = 1
    }
}
