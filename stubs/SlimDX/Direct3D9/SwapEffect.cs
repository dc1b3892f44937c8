// Stand-in for SlimDX's SwapEffect (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The swap effects.
    /// </summary>
    public enum SwapEffect
    {
        Discard = 1
    }
}
