// Stand-in for SlimDX's TextureTransform (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The texture coordinate transform counts.
    /// </summary>
    public enum TextureTransform
    {
        Count2 = 2
    }
}
