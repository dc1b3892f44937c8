// Stand-in for SlimDX's Format (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The surface formats.
    /// </summary>
    public enum Format
    {
        A8R8G8B8 = 21,
        X8R8G8B8 = 22,
        D24X8 = 77
    }
}
