// Stand-in for SlimDX's DeclarationType (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The vertex element data types.
    /// </summary>
    public enum DeclarationType
    {
        Float2 = 1,
        Float3 = 2,
        Color = 4,
        Unused = 17
    }
}
