// Stand-in for SlimDX's TransformState (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The transform slots of a device.
    /// </summary>
    public enum TransformState
    {
        View = 2,
        Projection = 3,
        Texture1 = 17,
        World = 0x100
    }
}
