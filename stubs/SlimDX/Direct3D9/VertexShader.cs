// Stand-in for SlimDX's VertexShader (SlimDX.Direct3D9): a vertex shader on a device. The callers only
// clear the device's vertex shader (set it to null), so nothing creates one.

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// A vertex shader.
    /// </summary>
    public sealed class VertexShader
    {
        private VertexShader()
        {
        }
    }
}
