// Stand-in for SlimDX's TextureFilter (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The texture filters.
    /// </summary>
    public enum TextureFilter
    {
        None = 0
    }
}
