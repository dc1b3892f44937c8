// Stand-in for SlimDX's ResourceType (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The resource kinds.
    /// </summary>
    public enum ResourceType
    {
        Texture = 3
    }
}
