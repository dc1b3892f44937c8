// Stand-in for SlimDX's RenderState (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The device render states.
    /// </summary>
    public enum RenderState
    {
        SourceBlend = 19,
        DestinationBlend = 20,
        CullMode = 22,
        AlphaBlendEnable = 27,
        Lighting = 137,
        ColorWriteEnable = 168,
        ScissorTestEnable = 174
    }
}
