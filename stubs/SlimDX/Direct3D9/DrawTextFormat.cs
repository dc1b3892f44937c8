// Stand-in for SlimDX's DrawTextFormat (SlimDX.Direct3D9): an enumeration; values as in the Direct3D 9 headers.

using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// The text layout options of a Direct3D font.
    /// </summary>
    [Flags]
    public enum DrawTextFormat
    {
    }
}
