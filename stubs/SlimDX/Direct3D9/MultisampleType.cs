// Stand-in for SlimDX's MultisampleType (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The multisampling levels.
    /// </summary>
    public enum MultisampleType
    {
        None = 0
    }
}
