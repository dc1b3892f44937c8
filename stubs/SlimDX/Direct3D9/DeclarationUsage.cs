// Stand-in for SlimDX's DeclarationUsage (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The vertex element meanings.
    /// </summary>
    public enum DeclarationUsage
    {
        Position = 0,
        TextureCoordinate = 5,
        Color = 10
    }
}
