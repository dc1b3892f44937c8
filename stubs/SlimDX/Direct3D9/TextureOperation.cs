// Stand-in for SlimDX's TextureOperation (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The texture stage operations.
    /// </summary>
    public enum TextureOperation
    {
        SelectArg1 = 2
    }
}
