// Stand-in for SlimDX's TextureStage (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The texture stage states.
    /// </summary>
    public enum TextureStage
    {
        ColorOperation = 1,
        ColorArg1 = 2,
        AlphaOperation = 4,
        AlphaArg1 = 5,
        TextureTransformFlags = 24
    }
}
