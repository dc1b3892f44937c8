// Stand-in for SlimDX's DeclarationMethod (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The vertex element tessellation methods.
    /// </summary>
    public enum DeclarationMethod
    {
        Default = 0
    }
}
