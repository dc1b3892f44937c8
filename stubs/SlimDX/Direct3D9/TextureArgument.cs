// Stand-in for SlimDX's TextureArgument (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The texture stage arguments.
    /// </summary>
    public enum TextureArgument
    {
        Diffuse = 0,
        Texture = 2
    }
}
