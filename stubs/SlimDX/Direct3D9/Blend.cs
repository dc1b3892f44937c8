// Stand-in for SlimDX's Blend (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The the blend factors the sprite states name.
    /// </summary>
    public enum Blend
    {
        SourceAlpha = 5,
        InverseSourceAlpha = 6
    }
}
