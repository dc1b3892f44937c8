// Stand-in for SlimDX's Font (SlimDX.Direct3D9): a Direct3D text font. The callers only keep and
// compare fonts; without Direct3D 9 none is created.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// A Direct3D font.
    /// </summary>
    public sealed class Font
    {
        private Font()
        {
        }
    }
}
