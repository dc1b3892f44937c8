// Stand-in for SlimDX's DeviceType (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The device kinds.
    /// </summary>
    public enum DeviceType
    {
        Hardware = 1
    }
}
