// Stand-in for SlimDX's Pool (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The memory pools of resources.
    /// </summary>
    public enum Pool
    {
        Default = 0
    }
}
